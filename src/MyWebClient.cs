/*
 * Carries a download's bytes or error to callbacks, and gives each WebClient request a timeout
 * read from the app configuration.
 */
using UnityEngine;
using System;
using System.Net;

public class DownloadEventArgs : EventArgs {
	
	public byte[] result;
	public Exception error;
	
	public DownloadEventArgs(byte[] result, Exception error) {
        this.result = result;
        this.error = error;
    }
	
	//delegate (method) template of the event callback
	public delegate void DownloadEvent(Downloader sender, DownloadEventArgs args);
}

public class MyWebClient : WebClient {

	public MyWebClient() 
	{
	}
	
	protected override WebRequest GetWebRequest(System.Uri uri) {
        WebRequest webRequest = base.GetWebRequest(uri);
		// The config value is in seconds and Timeout takes milliseconds, so 30 becomes 30000.
		webRequest.Timeout = AppController.instance.appConfig.download_timeout * 1000;
        return webRequest;
	}
}
