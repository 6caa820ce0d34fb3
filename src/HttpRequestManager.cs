/*
 * Sends GET and POST requests through a pool of HttpClient instances keyed by timeout, and turns
 * each outcome into a NetworkResult with a status category. Each SendRequest call builds a timeout
 * key and fetches or lazily creates the matching client. It sends with an extra outer time guard,
 * gunzips the body when the first content encoding is gzip, and sorts the response into Ok,
 * LogicalError or ServerError. Thrown exceptions map to NetworkError, ServerError, Timeout or
 * Unknown. All clients share one cookie container.
 */
using ICSharpCode.SharpZipLib.GZip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Core;
using UnityEngine;

public static class HttpRequestManager
{
    /// <summary>
    /// Pool key whose equality and hash depend on Timeout alone, so configs built separately with
    /// the same timeout find the same client.
    /// </summary>
    private class HttpClientConfig
    {
        public TimeSpan Timeout { get; set; }

        public override int GetHashCode()
        {
            string str = $"{Timeout};";
            return str.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj.GetType() != typeof(HttpClientConfig))
            {
                return false;
            }

            var config = (HttpClientConfig) obj;
            return config.Timeout == Timeout;
        }
    }

    /// <summary>
    /// Holds one client per distinct timeout; nothing here removes entries, so each new timeout
    /// value adds a client that stays for the rest of the run.
    /// </summary>
    private static readonly Dictionary<HttpClientConfig, HttpClient> httpClientPool =
        new Dictionary<HttpClientConfig, HttpClient>();

    /// <summary>
    /// Given to every handler the pool creates, so a cookie set by a response on one client is sent
    /// by all the others too.
    /// </summary>
    private static CookieContainer sharedCookieContainer = new CookieContainer();

    /// <summary>
    /// True when the shared container holds a cookie for the app's base URL, which is looked up
    /// again on each read.
    /// </summary>
    public static bool HasCookies => sharedCookieContainer
        .GetCookies(new Uri(AppController.instance.appConfig.GetBaseURL())).Count > 0;

    private static void CreateHttpClient(HttpClientConfig config)
    {
        if (httpClientPool.ContainsKey(config))
        {
            return;
        }

        var handler = new HttpClientHandler
        {
            CookieContainer = sharedCookieContainer
        };
        var client = new HttpClient(handler) {Timeout = config.Timeout};
        httpClientPool[config] = client;
    }

    private static HttpClient GetHttpClientForConfig(HttpClientConfig config)
    {
        if (!httpClientPool.ContainsKey(config))
        {
            CreateHttpClient(config);
        }

        return httpClientPool[config];
    }

    public static async Task<NetworkResult> SendRequest(Request request, TimeSpan timeout)
    {
        // A fresh key per call still reuses clients because lookup goes by value; two calls with
        // 30 seconds share one client.
        var config = new HttpClientConfig
        {
            Timeout = timeout
        };
        var client = GetHttpClientForConfig(config);

        try
        {
            var requestMessage = new HttpRequestMessage {
                Method = GetHttpMethod(request.requestType),
                RequestUri = new Uri(request.url)
            };

            Debug.Log(
                $"Cookie count is '{sharedCookieContainer.GetCookies(new Uri(AppController.instance.appConfig.GetBaseURL())).Count}' for request {request.url}");
            // Only POST carries a body, sent as raw bytes labelled form-urlencoded; GET goes out
            // with no content.
            if (request.requestType == Request.RequestType.POST)
            {
                requestMessage.Content = new ByteArrayContent(request.content);
                requestMessage.Content.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            }

            // The guard waits one second past the client's own timeout, so 10 s becomes 11 s and
            // HttpClient normally gives up first. A null result here is treated as the guard
            // firing instead.
            var httpResponseMessage = await AwaitTimeout.WithTimeout(client.SendAsync(requestMessage), timeout.Add(TimeSpan.FromSeconds(1)));
            if (httpResponseMessage == null)
            {
                Debug.LogError($"HttpRequestManager: Timeout (not handled by HttpClient after {timeout} + 1!) " +
                          $"happened for a request to {request.url}.");
                return new NetworkResult(HttpStatusCode.RequestTimeout, NetworkResult.NetworkResultStatus.Timeout);
            }
            // Only the first listed encoding is checked, and only an exact "gzip" is unpacked; any
            // other encoding is returned as received.
            var contentEncoding = httpResponseMessage.Content.Headers.ContentEncoding;

            if (httpResponseMessage.IsSuccessStatusCode)
            {
                var response = await httpResponseMessage.Content.ReadAsByteArrayAsync();
                // Response bytes might be gz encoded
                if (contentEncoding.FirstOrDefault() == "gzip")
                {
                    response = DecompressGZip(response);
                }

                return new NetworkResult(httpResponseMessage.StatusCode,
                    NetworkResult.NetworkResultStatus.Ok, response);
            }

            // Failure codes are split by the game's own rule: logical errors return their body
            // with a warning, and all others fall through to the server-error path below.
            if (GameManager.instance.IsLogicalErrors(httpResponseMessage.StatusCode))
            {
                Debug.LogWarning($"HttpRequestManager: Logical error ({httpResponseMessage.StatusCode}) happened " +
                               $"for a request to {request.url}.");
                var response = await httpResponseMessage.Content.ReadAsByteArrayAsync();
                // Response bytes might be gz encoded
                if (contentEncoding.FirstOrDefault() == "gzip")
                {
                    response = DecompressGZip(response);
                }

                return new NetworkResult(httpResponseMessage.StatusCode,
                    NetworkResult.NetworkResultStatus.LogicalError, response);
            }

            Debug.LogError($"HttpRequestManager: Server error ({httpResponseMessage.StatusCode}) happened " +
                         $"for a request to {request.url}.");
            var originalResponse = await httpResponseMessage.Content.ReadAsByteArrayAsync();

            // Response bytes might be gz encoded
            if (contentEncoding.FirstOrDefault() == "gzip")
            {
                originalResponse = DecompressGZip(originalResponse);
            }

            return new NetworkResult(httpResponseMessage.StatusCode,
                NetworkResult.NetworkResultStatus.ServerError, originalResponse);
        }
        catch (Exception e)
        {
            // A socket failure reports status 500 under NetworkError, so callers should branch on
            // the category rather than the code. Decompression errors also land in this catch.
            if (e is System.Net.Sockets.SocketException)
            {
                Debug.LogWarning($"HttpRequest to '{request.url}' failed: {e.ToString()}");
                return new NetworkResult(HttpStatusCode.InternalServerError,
                    NetworkResult.NetworkResultStatus.NetworkError);
            }

            if (e is HttpRequestException)
            {
                Debug.LogWarning($"HttpRequest to '{request.url}' failed: {e.ToString()}");
                return new NetworkResult(HttpStatusCode.InternalServerError,
                    NetworkResult.NetworkResultStatus.ServerError);
            }

            // HttpClient's own timeout surfaces as this exception, so it gets the same 408 Timeout
            // result as the outer guard.
            if (e is TaskCanceledException)
            {
                Debug.LogWarning($"HttpRequest to '{request.url}' timed out (timeout was {timeout}): {e.ToString()}");
                return new NetworkResult(HttpStatusCode.RequestTimeout,
                    NetworkResult.NetworkResultStatus.Timeout);
            }

            Debug.LogError($"HttpRequest unhandled exception: {e.ToString()}");
            return new NetworkResult(HttpStatusCode.InternalServerError,
                NetworkResult.NetworkResultStatus.Unknown);
        }
    }

    /// <summary>
    /// Inflates a whole gzip payload in memory through a 4 KB copy buffer; the input streams are
    /// closed before the output array is taken.
    /// </summary>
    private static byte[] DecompressGZip(byte[] response)
    {
        var buffer = new byte[4096];
        using (var memoryStreamOut = new MemoryStream())
        {
            using (var memoryStreamIn = new MemoryStream(response))
            using (var gZipStream = new GZipInputStream(memoryStreamIn))
            {
                StreamUtils.Copy(gZipStream, memoryStreamOut, buffer);
            }

            return memoryStreamOut.ToArray();
        }
    }

    /// <summary>
    /// Types other than POST and GET yield null.
    /// </summary>
    private static HttpMethod GetHttpMethod(Request.RequestType requestType)
    {
        switch (requestType)
        {
            case Request.RequestType.POST:
                return HttpMethod.Post;
            case Request.RequestType.GET:
                return HttpMethod.Get;
            default:
                return null;
        }
    }
}
