/*
 * Downloads a URL's bytes on a background thread through a web client with a timeout, retrying
 * failed attempts up to maxRetry. It reports the outcome through a task, through Complete and
 * Error events raised on the main thread, or through both. Start resets the per-download state and
 * launches Load. Each completion either re-enters Load after a failure or, on success, expands the
 * data when it has a gzip header. The fields hold one download's state, and a new Start overwrites
 * them.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using UberSignalR;
using Garvavik.Threading;

public class Downloader
{
	public delegate void DownloadEvent(Downloader sender, DownloadResult args);
	public event DownloadEvent Complete;
	public event DownloadEvent Error;
	private string url;
	private int tryIndex;
	private int maxRetry;
	private TimeSpan timeout;
	private bool allowSendingReloadRequest;
	private TaskCompletionSource<DownloadResult> tcs;
	public void Start( string url, int maxRetry = 3)
	{
		Start(url, TimeSpan.FromSeconds(AppController.instance.appConfig.download_timeout), maxRetry);
	}

	public void Start(string url,TimeSpan timeout, int maxRetry = 3)
	{
		allowSendingReloadRequest = true;
		tryIndex = 0;
		this.url = url;
		this.maxRetry = maxRetry;
		this.timeout = timeout;
		Loom.StartSingleThread(Load, System.Threading.ThreadPriority.Normal);
	}

	public Task<DownloadResult> DownloadAsync(string url, int maxRetry = 3)
	{
		return DownloadAsync(url,TimeSpan.FromSeconds(AppController.instance.appConfig.download_timeout),maxRetry);
	}
	public Task<DownloadResult> DownloadAsync(string url, TimeSpan timeout, int maxRetry = 3)
	{
		tcs = new TaskCompletionSource<DownloadResult>();
		Start(url, timeout, maxRetry);
		// Start turns the reload popup back on, so this must come after it. Callers of the task
		// version learn of a final failure through the faulted task instead.
		allowSendingReloadRequest = false;
		return tcs.Task;
	}

	void Load()
	{
		WebClientExtended webClient = new WebClientExtended(timeout);
		webClient.DownloadDataCompleted += WebClient_DownloadCompleteHandler;
		webClient.DownloadDataAsync(new Uri(url));
	}
	void WebClient_DownloadCompleteHandler(object sender, DownloadDataCompletedEventArgs e)
	{
		if (e.Error != null)
		{
			// tryIndex counts failed attempts of the current download; Start resets it.
			tryIndex++;
			// With maxRetry 3, the first and second failures go back into Load and the third ends
			// the download. A maxRetry of 0 or 1 allows a single attempt.
			if (tryIndex >= maxRetry)
			{
				// tcs is null when only Start was used. TrySetException leaves a task that is
				// already completed as it is.
				tcs?.TrySetException(e.Error);
				Loom.DispatchToMainThread(() =>
				{
					UnityEngine.Debug.LogError(e.Error.Message);
					if (Error != null)
					{
						Error(this, new DownloadResult(null, e.Error));
					}
					else if (allowSendingReloadRequest)
					{
						GameManager.instance.OpenReloadGamePopUp("no_internet_connection_title", "no_internet_connection_message", "retry_button");
					}
				});
			}
			else
			{
				Load();
			}
		}
		else
		{
			// Gzip payloads are expanded here, so the task and Complete listeners get plain bytes
			// either way.
			bool isZip = Toolbox.IsGZipHeader(e.Result);
			byte[] bytes = isZip ? Toolbox.GZipDecompress(e.Result) : e.Result;
			DownloadResult result = new DownloadResult(bytes, null);
			tcs?.TrySetResult(result);
			Loom.DispatchToMainThread(() =>
			{
				if (Complete != null)
				{
					Complete(this, result);
				}
			});
		}
	}
}
