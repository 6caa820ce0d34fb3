/// <summary>
/// Holds score and date labels; SetData leaves both unchanged.
/// </summary>
public class CoopHistoryListItemRenderer : BaseItemRenderer {
    public TextLocalization eventScore;
    public TextLocalization eventDate;
    
    public override void SetData(object data) {
	}
}
