/*
 * Sends a POST from a background thread with HttpWebRequest, waits for the response
 * asynchronously, and passes the status and body to the request's callback on the main thread. A
 * session cookie in a static field is sent with requests and refreshed from Set-Cookie headers, so
 * all loader instances share it. A missing response, or a status outside a fixed list, resends the
 * same request until its retryCounter reaches the limit. After that the callback gets the status,
 * or RequestTimeout, with no body. Close suppresses any callback still pending.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Thrift.Transport;
using UberSignalR;
using Garvavik.Threading;
using UnityEngine;

public class HTTPAsyncRequestLoader
{

	/// <summary>
	/// Passed as the async state to BeginGetResponse so the callback can recover the
	/// HttpWebRequest. Only Request is read back.
	/// </summary>
	public class RequestState
	{
		// This class stores the State of the request.
		const int BufferSize = 1024;
		public StringBuilder RequestData;
		public byte[] BufferRead;
		public HttpWebRequest Request;
		public Stream ResponseStream;

		public RequestState()
		{
			BufferRead = new byte[BufferSize];
			RequestData = new StringBuilder(string.Empty);
			Request = null;
			ResponseStream = null;
		}
	}

	// static is important
	static string cookie;
	bool saveCookie;
	Request request;
	RequestState requestState;
	int timeout;
	int retryCounterLimit;
	bool closed;

	public HTTPAsyncRequestLoader()
	{
	}

	/// <summary>
	/// Stores the settings on the instance, then runs SendRequestOnSingleThread on a new thread.
	/// Retries call this again with saveCookie forced to true.
	/// </summary>
	public void Send(Request request, int timeout = 2000, int retryCounterLimit = 3, bool saveCookie = true)
	{
		this.request = request;
		this.timeout = timeout;
		this.retryCounterLimit = retryCounterLimit;
		this.saveCookie = saveCookie;
	
		Loom.StartSingleThread(SendRequestOnSingleThread, System.Threading.ThreadPriority.AboveNormal);
	}

	void SendRequestOnSingleThread()
	{
		// Any type other than POST logs and returns without ever calling the request's callback.
		if (request.requestType != Request.RequestType.POST)
		{
			Debug.LogError("Request type must be post");
			return;
		}
		try
		{
			HttpWebRequest webRequest = WebRequest.Create(request.url) as HttpWebRequest;

			// JSON content goes out as an octet stream, and any other value leaves ContentType
			// unset.
			if (request.contentType == Request.ContentType.PARAMETERS)
			{
				webRequest.ContentType = "application/x-www-form-urlencoded";
			}
			else if (request.contentType == Request.ContentType.JSON)
			{
				webRequest.ContentType = "application/octet-stream";
			}
			webRequest.Method = "POST";
			webRequest.Timeout = timeout;

			WebHeaderCollection headers = webRequest.Headers;
			if (saveCookie)
			{
				// Sends the cookie from the last response, which is null before any response has
				// arrived.
				SetCookie(ref headers, cookie);
			}
			Debug.Log("url:" + request.url + " content:" + request.content + " timeout:" + timeout);
				
			using (var requestStream = webRequest.GetRequestStream())
			{ 
				if (request.content != null)
				{
					requestStream.Write(request.content, 0, request.content.Length);
				}
				requestStream.Flush();
				requestStream.Close();
			}

			// The response is handled in AsyncResult_Callback; a WebException thrown while sending
			// goes to the retry handling below.
			requestState = new RequestState();
			requestState.Request = webRequest;
			webRequest.BeginGetResponse(new AsyncCallback(this.AsyncResult_Callback), requestState);
		}
		catch (WebException e)
		{
			// A WebException may still carry an error response, such as 404. Its status decides
			// between retry and callback, and a missing one counts as a timeout.
			HandleWebResponses(e.Response as HttpWebResponse);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			HandleWebResponses(null);
		}
	}

	internal void Close()
	{
		closed = true;
	}


	private void AsyncResult_Callback(IAsyncResult ar)
	{
		// After Close, a late response is dropped and the callback never runs.
		if (closed)
			return;
		try
		{
			RequestState requestData = (RequestState)ar.AsyncState;
			HttpWebRequest rq = requestData.Request;

			var response = rq.EndGetResponse(ar) as HttpWebResponse;

			HandleWebResponses(response);

		}
		catch (WebException e)
		{
			HandleWebResponses(e.Response as HttpWebResponse);
		}
	}

	void HandleWebResponses(HttpWebResponse response)
	{
		if (closed)
			return;
		if (response != null)
		{
			if (saveCookie)
			{
				// GetCookie falls back to the stored cookie when no Set-Cookie header arrives, so
				// the session survives such responses.
				cookie = GetCookie(response.Headers);
			}
		}

		// Starting from retryCounter 0 with a limit of 3, counters 0, 1 and 2 each trigger a
		// resend. That makes four attempts before the callback gets the status.
		if (response == null || !IsInGameHandlableHttpServerStatusCodes(response.StatusCode))
		{
			if (request.retryCounter < retryCounterLimit)
			{
				Debug.Log("retryCounter: " + request.retryCounter);
				request.retryCounter++;
				Send(request, timeout, retryCounterLimit, true);
			}
			else
			{
				// Without any response, the caller sees RequestTimeout whatever the actual failure
				// was.
				var statusCode = response == null ? HttpStatusCode.RequestTimeout : response.StatusCode;
				DispatchMainThreadEvent(statusCode, null);
			}
		}
		else
		{
			var result = GetNetworkResultData(response);
			DispatchMainThreadEvent(response.StatusCode, result);
		}
	}

	private void DispatchMainThreadEvent(HttpStatusCode statusCode, byte[] bytes)
	{
		// Request callbacks run on the main thread through Loom, not on the network thread.
		Loom.DispatchToMainThread(() => {
			request.DispatchCallback(new NetworkResult(statusCode, bytes));
		});
	}

	private byte[] GetNetworkResultData(HttpWebResponse response)
	{
		// Reads the whole body in 8 KB chunks until Read returns 0. The finally block closes both
		// stream and response even if reading throws.
		MemoryStream m = new MemoryStream();
		byte[] buffer = new byte[8192];
		Stream s = response.GetResponseStream();
		int count = 0;
		try
		{
			do
			{
				count = s.Read(buffer, 0, buffer.Length);
				if (count > 0)
					m.Write(buffer, 0, count);
			} while (count > 0);
		}
		finally
		{
			s.Close();
			response.Close();
		}
		return m.ToArray();
	}

	static string GetCookie(WebHeaderCollection headers)
	{
		string cookie = string.Empty;
		if (headers["Set-Cookie"] != null)
		{
			string str = headers["Set-Cookie"];
			// Keeps only the first name=value pair and drops attributes. For example, "sid=1;
			// Path=/" yields "sid=1".
			string[] list = Regex.Split(str, ";\\s*");
			cookie = list[0];
		}
		else {
			cookie = HTTPAsyncRequestLoader.cookie;
		}
		return cookie;
	}

	static void SetCookie(ref WebHeaderCollection headers, string cookie)
	{
		headers["Cookie"] = cookie;
	}

	/// <summary>
	/// Statuses listed here reach the callback for game logic to handle, while any other, such as
	/// 502 or 504, causes a retry. UnityWebRequestManager uses this list too.
	/// </summary>
	public static bool IsInGameHandlableHttpServerStatusCodes(HttpStatusCode httpStatusCode)
	{
		switch (httpStatusCode)
		{
			case HttpStatusCode.BadRequest:
			case HttpStatusCode.Unauthorized:
			case HttpStatusCode.Forbidden:
			case HttpStatusCode.NotFound:
			case HttpStatusCode.NotAcceptable:
			case HttpStatusCode.Conflict:
			case HttpStatusCode.Gone:
			case HttpStatusCode.InternalServerError:
			case HttpStatusCode.ServiceUnavailable:
			case HttpStatusCode.OK:
				return true;
			default:
				return false;
		}
	}
}
