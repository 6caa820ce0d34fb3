/*
 * Checks the game's event log and requests against a GameServer.Server: events added through
 * NetworkManager are saved in UserPrefs, sent in batches and applied by the server once each, even
 * when a restart resends them or adds more. The first two tests restart by calling Begin again on
 * the same server, so the server keeps its state while the client starts again from its prefs. The
 * last test sends bare Requests to FixedAnswer endpoints that answer with a set HTTP status, to
 * see which answers are retried and which reach the handlers and the popup.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// The event log: play reported to the server in batches, and requests with their retries.
/// </summary>
public class EventLogTests
{
    [Fact]
    public void Events_AreSentOnTheCountdownAndAnEventAppliedBeforeARestartIsNotAppliedAgain()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            int money = Player.instance.money;
            NetworkReceivedArgs received = new NetworkReceivedArgs();
            NetworkManager.instance.EventsReceived += (sender, args) => received.data = args.data;

            NetworkManager.instance.AddEvent("OnDailyRewardCollect", new Dictionary<string, string>());
            // Read right after AddEvent, before any send, so the saved string holds the event as
            // still unsent.
            string unsent = UserPrefs.GetString(UserPrefs.prefKey.events);
            // Up to 20 s for the countdown to send the batch and for its answer to come back.
            Assert.True(PlayerLoop.RunUntil(() => received.data != null, 20));
            Assert.True(received.data.ServerTime > 0);
            Assert.True(NetworkManager.instance.IsPendingEventsBatchListEmpty());

            // As if the game had stopped after sending but before the answer: the event is still saved.
            UserPrefs.SetString(UserPrefs.prefKey.events, unsent);
            Begin(server);
            Wait(2);
            Begin(server);
            // Only +20 after two restarts: the resent collect is recognised by the server and not
            // paid again.
            Assert.Equal(money + 20, Player.instance.money);
        }
    }

    [Fact]
    public void Events_SavedUnsentBeforeARestartAreNumberedBeforeThoseAfterItSoBothAreApplied()
    {
        using (GameServer.Server server = StartServer())
        {
            Begin(server);
            int money = Player.instance.money;
            NetworkManager.instance.AddEvent("OnDailyRewardCollect", new Dictionary<string, string>());

            // Restarting at once leaves the collect unsent in prefs; the events added after the
            // restart must be numbered after it, or one of them would be dropped.
            Begin(server);
            Order order = Player.instance.currentOrders[0];
            order.Delete();
            NetworkManager.instance.FlushBatchList();
            Answered(10);

            Begin(server);
            Assert.Equal(money + 20, Player.instance.money);
            // The deleted order was applied as well, so a new order has taken its place.
            Assert.NotEqual(order.id, Player.instance.currentOrders[0].id);
        }
    }

    private class NetworkReceivedArgs
    {
        public Thrift.NetworkResultData data;
    }

    [Fact]
    public void Requests_RetryServerErrorsThenOfferToReloadButHandLogicalErrorsBackAtOnce()
    {
        UsePrefs();
        using (GameServer.Server server = new GameServer.Server())
        using (FixedAnswer failing = new FixedAnswer(HttpStatusCode.InternalServerError, true))
        using (FixedAnswer conflict = new FixedAnswer(HttpStatusCode.Conflict, true))
        {
            server.Start();
            AppController app = Begin(server);

            List<NetworkResult> answers = new List<NetworkResult>();
            // A 409 Conflict is a logical error: one try only, the answer goes to the handler in
            // the third argument, and no popup opens.
            Task<NetworkResult> refused = new Request(conflict.url + "tribe/create", new byte[0], answers.Add, null, Request.RequestType.POST).SendRequestAsync();
            Assert.True(PlayerLoop.RunUntil(() => refused.IsCompleted, 10));
            Assert.Equal(NetworkResult.NetworkResultStatus.LogicalError, refused.Result.status);
            Assert.Single(answers);
            Assert.Equal(1, conflict.requests);
            Assert.Empty(PopupManager.instance.openPopups);

            List<NetworkResult> failures = new List<NetworkResult>();
            Task<NetworkResult> failed = new Request(failing.url + "event/batch", new byte[0], null, failures.Add, Request.RequestType.POST).SendRequestAsync();
            Assert.True(PlayerLoop.RunUntil(() => failed.IsCompleted && PopupManager.instance.openPopups.Count > 0, 20));
            Assert.True(failed.IsFaulted);
            // A 500 is tried network_retry_count times in all, then the task faults, the failure
            // handler runs once and the no-connection popup offers a reload.
            Assert.Equal(app.appConfig.network_retry_count, failing.requests);
            Assert.Single(failures);
            Assert.StartsWith("noInternetConnectionPopup", PopupManager.instance.openPopups[0].name);
        }
    }
}
