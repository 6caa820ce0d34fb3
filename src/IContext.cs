/// <summary>
/// An object whose state the rules script reads and changes by name, such as the player's money
/// or a storage's stock.
/// </summary>
public interface IContext
{
    Variant getVariable(string varName);

    void setVariable(string varName, Variant value);
}
