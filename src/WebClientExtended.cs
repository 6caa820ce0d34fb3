using System;
using System.Net;


/// <summary>
/// WebClientExtended extends WebClient with a request timeout
/// </summary>
public class WebClientExtended : WebClient
{
	private TimeSpan timeout;

	public WebClientExtended(TimeSpan timeout)
	{
		this.timeout = timeout;
	}

	/// <summary>
	/// Returns a WebRequest instance with a custom timeout
	/// </summary>
	protected override WebRequest GetWebRequest(Uri uri)
	{
		WebRequest webRequest = base.GetWebRequest(uri);		
		// The timeout is converted to whole milliseconds, e.g. 30 seconds gives 30000. Timeouts
		// too large for an int do not convert meaningfully.
		webRequest.Timeout = (int)this.timeout.TotalMilliseconds;
		return webRequest;
	}
}
