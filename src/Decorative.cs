/// <summary>
/// Building subtype that adds no members or behavior of its own.
/// </summary>
public class Decorative : Building
{
}
