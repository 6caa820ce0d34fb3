/// <summary>
/// A screen as Navigator drives it: opened with its owner and payload, told when it has closed.
/// </summary>
public interface IScreen
{
    void Open(ScreenArgs args = null);
    void Closed();
}
