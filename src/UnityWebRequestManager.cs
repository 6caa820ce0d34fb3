/*
 * Sends requests as UnityWebRequest coroutines on the Unity main thread. It stores the session
 * cookie from successful responses in NetworkManager.cookie and passes results to the request's
 * callback. Send may be called from any thread because it queues SendRequest onto the next Update
 * through UnityThread, which Awake sets up. Responses with 200, or with a status GameManager
 * treats as a logical error, reach the callback. Network errors and other statuses are retried
 * after half a second or handed to GameManager.HandleServerErrorCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;

public class UnityWebRequestManager : MonoBehaviour
{
	private bool requestErrorOccurred = false;

	private void Awake()
	{
		UnityThread.initUnityThread();
	}

	IEnumerator PostRequest(Request request, string cookie)
	{
        Debug.Log("url:" + request.url + " content:" + Encoding.UTF8.GetString(request.content));

		bool networkErrorHappened = false;
		string url = request.url;
		byte[] content = request.content;

		bool requestErrorOccurred = false;
		
		// An empty body makes this a GET with no upload handler, though the form Content-Type
		// header is still set.
		string methodString = content.Length > 0 ? UnityWebRequest.kHttpVerbPOST : UnityWebRequest.kHttpVerbGET;
		
        var unityRequest = new UnityWebRequest(url, methodString);

        if (methodString.Equals(UnityWebRequest.kHttpVerbPOST))
		{
	        unityRequest.uploadHandler = new UploadHandlerRaw(content);
		}
		unityRequest.downloadHandler = new DownloadHandlerBuffer();

		unityRequest.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
		// The timeout in seconds is chosen by the app config from the retry number, so retries can
		// wait a different time.
		unityRequest.timeout = AppController.instance.appConfig.GetTimeoutForUnityWebRequestBasedOnRetryNumber(request.retryCounter);
		Debug.Log("Timeout for UnityWebRequest is: " + unityRequest.timeout + " And retry count is: " + request.retryCounter);

		yield return unityRequest.SendWebRequest();
		
		if (unityRequest.isNetworkError)
		{
			Debug.LogWarning("Something went wrong, and returned error: " + unityRequest.error);
			networkErrorHappened = true;
			requestErrorOccurred = true;
		}

		// If there is no download handler, the coroutine ends with no callback and no retry.
		if (unityRequest.downloadHandler == null)
		{
			Debug.LogWarning("Response: is null");

			yield break;
		}

		if (unityRequest.responseCode == 200 && networkErrorHappened == false)
        {
	        Debug.Log("Request finished successfully");
			
			string cookieString = string.Empty;
			// TryGetValue leaves cookieString null when the header is absent, so the stored cookie
			// stays unchanged.
			unityRequest.GetResponseHeaders().TryGetValue("Set-Cookie", out cookieString);
			if (cookieString != null)
			{
				// Regex.Split returns at least one element, so list[0] is the part before the
				// first ';'.
				string[] list = Regex.Split(cookieString, ";");
				if (list == null || list.Length == 0) 
				{
					yield break;
				}

				cookie = list[0];
				// Later requests read the cookie from NetworkManager.cookie in SendRequest.
				NetworkManager.cookie = cookie;
			}
			RunCallBack(unityRequest.downloadHandler.data, request, unityRequest.responseCode);
		}
		else if (GameManager.instance.IsLogicalErrors((HttpStatusCode)unityRequest.responseCode))
		{
			// Logical error statuses still reach the callback, and the coroutine then ends without
			// a retry because no error flag is set.
			RunCallBack(unityRequest.downloadHandler.data, request, unityRequest.responseCode);
		}
		else if (unityRequest.responseCode == 401)
		{
			// Unauthorized is in IsInGameHandlableHttpServerStatusCodes, so a 401 reaching here
			// goes to HandleServerErrorCode rather than being resent.
			Debug.LogWarning("Error 401: Unauthorized. Resubmitted request!");
			requestErrorOccurred = true;
		}
		else
		{
			Debug.LogWarning("Request failed (status:" + unityRequest.responseCode + ").");
			requestErrorOccurred = true;
		}

		if (requestErrorOccurred == false)
		{
			yield break;
		}
		
		if (networkErrorHappened || HTTPAsyncRequestLoader.IsInGameHandlableHttpServerStatusCodes((System.Net.HttpStatusCode)unityRequest.responseCode) == false)
		{
			// The check uses <=, so with network_retry_count 2, counters 0, 1 and 2 each resend,
			// for up to four attempts in all.
			if (request.retryCounter <= AppController.instance.appConfig.network_retry_count)
			{
				Debug.Log(" PostRequest ----> retryCounter: " + request.retryCounter + " URL = " + request.url);
				request.retryCounter++;
				yield return new WaitForSeconds(0.5f);
				// Send requeues through UnityThread, starting a fresh coroutine that reads the
				// current cookie again.
				Send(request);
			}
			else
			{
				// Once retries run out, GameManager decides the outcome and is told whether a
				// network error happened.
				GameManager.instance.HandleServerErrorCode((System.Net.HttpStatusCode) unityRequest.responseCode, networkErrorHappened);
			}
		}
		else
		{
			GameManager.instance.HandleServerErrorCode((System.Net.HttpStatusCode) unityRequest.responseCode, networkErrorHappened);
		}

		StopCoroutine("PostRequest");
	}

	private void RunCallBack(byte[] data, Request request, long responseCode)
	{
		request.DispatchCallback(new NetworkResult((HttpStatusCode)responseCode, data));
	}

	internal void Send(Request request)
	{
		UnityThread.executeInUpdate(() =>
		{
			SendRequest(request);
		});
	}

	private void SendRequest(Request request)
	{
		try
		{
			StartCoroutine(PostRequest(request, NetworkManager.cookie));
		}
		catch (Exception e)
		{
			// Exceptions thrown while starting the coroutine are only printed, and the request's
			// callback is not run.
			print(e.ToString());
		}
	}
}
