/*
 * Sends HTTP requests through Request and times each one with a Stopwatch started before the
 * request is built. On completion, SendRequestCallback stops the clock and logs the response with
 * its URL and time. It then passes the result to the caller's handler on the main thread via Loom
 * and reports slow calls to Flurry by time bucket. Failure handlers are only moved to the main
 * thread, with no timing or logging. The overloads differ in body (UTF-8 string or raw bytes),
 * content type, failure handler, and whether they return an awaitable result.
 */
using System;
using Garvavik.Threading;
using System.Diagnostics;
using System.Text;
using Analytics;
using UnityEngine;

public static class SendRequestWrapper
{
    /// No callback no parameters
    public static void Send (string _url, Request.RequestType _type, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        // No body and no handlers are passed, so this request produces no log line or Flurry event
        // here.
        var request = new Request(_url, null, null, null, _type, reloadOnServerFailure:reloadOnServerFailure);
        request.SendRequestAsync();
    }

    /// Only callback no Failure Callback
    public static void Send (string _url, string _parameters, Request.CallbackHandler callback, Request.RequestType _type, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        // The lambda captures this request's stopwatch and URL, so the timing and the log line
        // belong to this call. A null string body throws in GetBytes before anything is sent.
        var request = new Request(_url, Encoding.UTF8.GetBytes(_parameters), result => SendRequestCallback(result, requestStartTime, callback, _url), null, _type, reloadOnServerFailure:reloadOnServerFailure);
        request.SendRequestAsync();
    }

    public static void Send (string _url, string _parameters, Request.CallbackHandler callback, Request.RequestType _type, Request.ContentType contentType, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        // Content type and reloadOnServerFailure go to the wider Request constructor by position.
        var request = new Request(_url, Encoding.UTF8.GetBytes(_parameters), result => SendRequestCallback(result, requestStartTime, callback, _url), null, _type, contentType, reloadOnServerFailure);
        request.SendRequestAsync();
    }

    public static void Send(string _url, byte[] _parameters, Request.CallbackHandler callback, Request.RequestType _type, Request.ContentType contentType, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        // The byte body is sent exactly as given, with no encoding step.
        var request = new Request(_url, _parameters, result => SendRequestCallback(result, requestStartTime, callback, _url), null, _type, contentType, reloadOnServerFailure);
        request.SendRequestAsync();
    }

    /// Callback and Failure Callback
    public static void Send (string _url, string _parameters, Request.CallbackHandler callback, Request.CallbackHandler failureCallback, Request.RequestType _type, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        // The failure path goes through FailureCallback, which adds no timing, log or analytics;
        // only successful completions are measured.
        var request = new Request(_url, Encoding.UTF8.GetBytes(_parameters), result => SendRequestCallback(result, requestStartTime, callback, _url), result => FailureCallback(result, failureCallback), _type, reloadOnServerFailure:reloadOnServerFailure);
        request.SendRequestAsync();
    }

    public static void Send (string _url, string _parameters, Request.CallbackHandler callback, Request.CallbackHandler failureCallback, Request.RequestType _type, Request.ContentType contentType, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        var request = new Request(_url, Encoding.UTF8.GetBytes(_parameters), result => SendRequestCallback(result, requestStartTime, callback, _url), result => FailureCallback(result, failureCallback), _type, contentType, reloadOnServerFailure);
        request.SendRequestAsync();
    }

    public static void Send(string _url, byte[] _parameters, Request.CallbackHandler callback, Request.CallbackHandler failureCallback, Request.RequestType _type, Request.ContentType contentType, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        var request = new Request(_url, _parameters, result => SendRequestCallback(result, requestStartTime, callback, _url), result => FailureCallback(result, failureCallback), _type, contentType, reloadOnServerFailure);
        request.SendRequestAsync();
    }

    public static async System.Threading.Tasks.Task<NetworkResult> SendAsync (string _url, string _parameters, Request.RequestType _type, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        var request = new Request(_url, Encoding.UTF8.GetBytes(_parameters), null, null, _type, reloadOnServerFailure:reloadOnServerFailure);
        // After the await, SendRequestCallback runs with a null handler, so it only logs and
        // reports timing; the caller gets the result directly.
        var result = await request.SendRequestAsync();
        SendRequestCallback(result, requestStartTime, null, _url);
        return result;
    }
    
    public static async System.Threading.Tasks.Task<NetworkResult> SendAsync (string _url, string _parameters, Request.RequestType _type, Request.ContentType contentType, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        var request = new Request(_url, Encoding.UTF8.GetBytes(_parameters), null, null, _type, contentType, reloadOnServerFailure);
        var result = await request.SendRequestAsync();
        SendRequestCallback(result, requestStartTime, null, _url);
        return result;
    }

    public static async System.Threading.Tasks.Task<NetworkResult> SendAsync(string _url, byte[] _parameters, Request.RequestType _type, Request.ContentType contentType, bool reloadOnServerFailure = true)
    {
        var requestStartTime = new Stopwatch();
        requestStartTime.Start();
        var request = new Request(_url, _parameters, null, null, _type, contentType, reloadOnServerFailure);
        var result = await request.SendRequestAsync();
        SendRequestCallback(result, requestStartTime, null, _url);
        return result;
    }

    private static bool IsPlayerLoad (string _url)
    {
        var isPlayer = false;
        // A case-insensitive substring match, so any URL containing player/load counts, including
        // longer paths or query strings.
        if (_url.ToLower().Contains("player/load"))
            isPlayer = true;
        return isPlayer;
    }

    /// <summary>
    /// Maps milliseconds to a label named after the lower bound of its bucket, excluding the lower
    /// bound and including the upper one. Buckets are 100 ms wide up to 1000, 500 ms up to 6000,
    /// then 1000 ms up to 10000. For example, 200 gives moreThan100, 1234 gives moreThan1000 and
    /// 6500 gives moreThan6000. Values over 10000 fall to the last branch, as would 100 or less,
    /// which SendFlurryEventForAPIs never passes.
    /// </summary>
    private static string FindResponseTimeInterval (int elapsedTime)
    {
        if (elapsedTime > 100 && elapsedTime <= 200)
            return "moreThan100";
        else if (elapsedTime > 200 && elapsedTime <= 300)
            return "moreThan200";
        else if (elapsedTime > 300 && elapsedTime <= 400)
            return "moreThan300";
        else if (elapsedTime > 400 && elapsedTime <= 500)
            return "moreThan400";
        else if (elapsedTime > 500 && elapsedTime <= 600)
            return "moreThan500";
        else if (elapsedTime > 600 && elapsedTime <= 700)
            return "moreThan600";
        else if (elapsedTime > 700 && elapsedTime <= 800)
            return "moreThan700";
        else if (elapsedTime > 800 && elapsedTime <= 900)
            return "moreThan800";
        else if (elapsedTime > 900 && elapsedTime <= 1000)
            return "moreThan900";
        else if (elapsedTime > 1000 && elapsedTime <= 1500)
            return "moreThan1000";
        else if (elapsedTime > 1500 && elapsedTime <= 2000)
            return "moreThan1500";
        else if (elapsedTime > 2000 && elapsedTime <= 2500)
            return "moreThan2000";
        else if (elapsedTime > 2500 && elapsedTime <= 3000)
            return "moreThan2500";
        else if (elapsedTime > 3000 && elapsedTime <= 3500)
            return "moreThan3000";
        else if (elapsedTime > 3500 && elapsedTime <= 4000)
            return "moreThan3500";
        else if (elapsedTime > 4000 && elapsedTime <= 4500)
            return "moreThan4000";
        else if (elapsedTime > 4500 && elapsedTime <= 5000)
            return "moreThan4500";
        else if (elapsedTime > 5000 && elapsedTime <= 5500)
            return "moreThan5000";
        else if (elapsedTime > 5500 && elapsedTime <= 6000)
            return "moreThan5500";
        else if (elapsedTime > 6000 && elapsedTime <= 7000)
            return "moreThan6000";
        else if (elapsedTime > 7000 && elapsedTime <= 8000)
            return "moreThan7000";
        else if (elapsedTime > 8000 && elapsedTime <= 9000)
            return "moreThan8000";
        else if (elapsedTime > 9000 && elapsedTime <= 10000)
            return "moreThan9000";
        else
            return "moreThan10000";
    }

    private static void FailureCallback(NetworkResult result, Request.CallbackHandler callback)
    {
        // The work is queued even when the handler is null; the null check runs on the main
        // thread.
        Loom.DispatchToMainThread(() =>
        {
            if (callback == null)
                return;
            callback(result);
        });
    }

    
    public static void SendRequestCallback (NetworkResult result, Stopwatch requestStartTime, Request.CallbackHandler callback, string url)
    {
        // Expects a stopwatch the caller has started. Stopping an already stopped one changes
        // nothing, so a second call for the same request reports the same time.
        requestStartTime.Stop();
        // The cast truncates the milliseconds; an int holds about 24 days of them.
        var elapsedTime = (int) requestStartTime.ElapsedMilliseconds;
        UnityEngine.Debug.Log(result.response + " " + result + ", URL: " + url + ", ResponseTime: " + elapsedTime);
        // The handler is moved to the main thread, but logging and analytics run on the current
        // thread straight after queuing, not after the handler finishes.
        Loom.DispatchToMainThread(() =>
        {
            if (callback == null)
                return;
            callback(result);
        });
        SendFlurryEventForAPIs(elapsedTime, url);
    }

    private static void SendFlurryEventForAPIs(int elapsedTime, string url)
    {
        // Requests of 100 ms or less are not reported. A player/load URL sends two events, its own
        // and the general API Request, both carrying the same bucket label.
        if (elapsedTime > 100) {
            var responseTimeInterval = FindResponseTimeInterval(elapsedTime);
            if (IsPlayerLoad(url))
                Flurry.Instance.LogEvent("API Request Player Load",
                    new System.Collections.Generic.Dictionary<string, string> {{"ResponseTime", responseTimeInterval}});
            Flurry.Instance.LogEvent("API Request", new System.Collections.Generic.Dictionary<string, string> {{"ResponseTime", responseTimeInterval}});
        }
    }

}
