/// <summary>
/// A popup as PopupManager drives it: opened with its data, told when it has closed.
/// </summary>
public interface IPopup
{
    void Open(object data = null);
    void Closed();
}
