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
        // Other names the code gives a building in use (opened and not at work on a construction).
        ready = normal,
        idle = normal,
        active = normal,
        trusted = normal
    }
}
