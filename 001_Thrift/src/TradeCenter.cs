/// <summary>
/// The trade center building. Its level is what the celebration for its opening looks at; all it
/// does beyond that is what every building does.
/// </summary>
public class TradeCenter : Building
{
}
