using Newtonsoft.Json;

/// <summary>
/// The app's settings: where the game server and the broker are, the network timings, the
/// market and the links. Read from the settings file in Resources/Texts.
/// </summary>
public class AppConfig
{
    public enum Connection
    {
        LIVE,
        turk,
        middleeast
    }

    public enum Market
    {
        Disabled,
        GooglePlay,
        AppStore
    }

    public Connection connection;
    public Market market;
    public string bundleVersion;

    /// <summary>
    /// The game server's address, ending with a slash.
    /// </summary>
    public string serverURL;
    public string brokerHost;
    public int brokerPort;

    public int network_batch_timeout;
    public int network_batch_agile_timeout;
    public int network_retry_count;
    public double http_request_timeout_initial;
    public double http_request_timeout_max;
    public int http_request_timeout_multiplier;
    public int download_timeout;

    public string onesignal_appID;
    public string share_url;
    public string siteURL;
    public string bugReportURL;
    public string storeURL;

    public static AppConfig Load(string text)
    {
        return JsonConvert.DeserializeObject<AppConfig>(text);
    }

    public string GetBaseURL()
    {
        return serverURL;
    }

    public string GetBrokerHostName()
    {
        return brokerHost;
    }

    public int GetBrokerPort()
    {
        return brokerPort;
    }

    /// <summary>
    /// A page of the game's site, by its path.
    /// </summary>
    public string GetURL(string path)
    {
        return siteURL + path;
    }

    /// <summary>
    /// A link given whole, or a page of the site when it is a bare path.
    /// </summary>
    public string GetSpecificURL(string url)
    {
        return url.Contains("://") ? url : GetURL(url);
    }

    public string GetBugReportURL()
    {
        return bugReportURL;
    }

    public string GetStoreURL()
    {
        return storeURL;
    }
}
