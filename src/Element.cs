/// <summary>
/// A thing on the map under its short name; Element.State is the state every map object passes
/// through, the one XameenObject declares.
/// </summary>
public class Element : XameenObject
{
}
