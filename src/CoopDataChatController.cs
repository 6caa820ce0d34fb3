using System.Threading.Tasks;

/// <summary>
/// Follows the running coop's topic (coop/{coopId}) while the player has a tribe and a coop is
/// known, and tells what the server says there: a ship proposal newly chosen (with the chosen ship's
/// data), a proposal accomplished, or the coop reward.
/// </summary>
public class CoopDataChatController : DataChatController
{
    public event ChatEvent.NewChosenShipProposalDataReceivedHandler NewChosenShipProposalReceived;
    public event ChatEvent.AccomplishedShipProposalDataReceivedHandler AccomplishedShipProposalReceived;
    public event ChatEvent.CoopRewardDataReceivedHandler CoopRewardDataReceived;

    public CoopDataChatController()
    {
        chatType = ChatWatchdogHandler.SubChannelType.CoopData;
        Subscribe();
    }

    /// <summary>
    /// Moves to the topic of the coop now known: leaves the old one first, and follows none while
    /// the player has no tribe or no coop runs.
    /// </summary>
    public override async Task UpdateChatState()
    {
        int coopId = Player.instance.hasTribe() ? CoopManager.instance.coop.data.Id : 0;
        if (coopId == chatId)
        {
            return;
        }
        await UnsubscribeFromChatTopic();
        chatId = coopId;
        if (IsChatIdValid())
        {
            await RequestToSubscribe();
        }
    }

    /// <summary>
    /// Only messages of this controller's topic count; one message may carry several parts.
    /// </summary>
    public override void OnCoopDataReceived(ChatEvent.CoopDataArgs args)
    {
        if (args.chatTopic != GetChatTopic())
        {
            return;
        }

        if (args.coopNotification.NewChosenShipProposal != null || args.coopNotification.NewChosenShipData != null)
        {
            if (NewChosenShipProposalReceived != null)
            {
                NewChosenShipProposalReceived(this, args);
            }
        }
        if (args.coopNotification.AccomplishedShipProposal != null)
        {
            if (AccomplishedShipProposalReceived != null)
            {
                AccomplishedShipProposalReceived(this, args);
            }
        }
        if (args.coopNotification.CoopReward != null)
        {
            if (CoopRewardDataReceived != null)
            {
                CoopRewardDataReceived(this, args);
            }
        }
    }
}
