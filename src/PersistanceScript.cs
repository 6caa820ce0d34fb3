/// <summary>
/// Keeps the sequence number of the last event the server has applied, so that new events are
/// numbered after it.
/// </summary>
public class PersistanceScript
{
    private static PersistanceScript _instance;

    public static PersistanceScript Instance
    {
        get
        {
            if (_instance == null)
                _instance = new PersistanceScript();
            return _instance;
        }
    }

    public long LastSequenceNumber { get; set; }
}
