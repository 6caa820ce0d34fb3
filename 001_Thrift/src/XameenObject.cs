/// <summary>
/// Base of the things on the map and of the shop views, with the states a map object passes
/// through (Building.State and MapElement.State name this same enum).
/// </summary>
public class XameenObject : NorletraObject
{
    public enum State
    {
        preview,
        underConstruction,
        opening,
        normal,
        ready,
        idle,
        active,
        trusted
    }
}
