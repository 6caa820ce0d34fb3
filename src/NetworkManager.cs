using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using static NetEvent;
using static Events;
using Garvavik.Threading.Internal;
using Loom = global::Garvavik.Threading.Loom;

public partial class NetworkManager : LoadingStateHandler
{
    private Action<NetworkAgileFlushingRequirementEndHandler> eventSubscribeAction;
    private Action<NetworkAgileFlushingRequirementEndHandler> EventUnsubscribeAction;
    private int countDown;
    private bool _agileFlushing;
    private SortableEventBatch waitingList;
    private SortableEventBatch sentList;
    private Dictionary<string, string> _LAST_responses;
    private static NetworkManager _instance;
    private SemaphoreQueue addEventSemaphore = new SemaphoreQueue(1, 1);
    private SemaphoreQueue flushEventSemaphore = new SemaphoreQueue(1, 1);
    private static int testEventCounter = 0;

    public event NetworkEventAddedHandler eventAdded;
    public event NetworkEventAddedHandler EventAdded
    {
        // Adding the same handler twice is ignored, so each subscriber is invoked at most once per
        // event.
        add
        {
            if (eventAdded == null || !eventAdded.GetInvocationList().Contains(value))
                eventAdded += value;
        }
        remove
        {
            eventAdded -= value;
        }
    }

    public event NetworkEventsSentHandler eventsFlushBegin;
    public event NetworkEventsSentHandler EventsFlushBegin
    {
        add
        {
            if (eventsFlushBegin == null || !eventsFlushBegin.GetInvocationList().Contains(value))
                eventsFlushBegin += value;
        }
        remove
        {
            eventsFlushBegin -= value;
        }
    }

    public event NetworkReceivedEventHandler EventsReceived;

    public static bool HasCookies
    {
        get { return HttpRequestManager.HasCookies; }
    }

    private Action<NetworkAgileFlushingRequirementEndHandler> EventSubscribeAction
    {
        get { return eventSubscribeAction; }
        set
        {
            // Only one caller may own the end-of-agile subscription at a time: a second non-null
            // value is refused with a warning and the current one is kept. Setting a non-null
            // value immediately hands AgileFlushingEndEventHandler to that subscriber, and null
            // simply releases ownership.
            if (eventSubscribeAction != null && value != null)
            {
                Debug.LogWarning("Starting agile flushing while another function is using it.");
                return;
            }
            eventSubscribeAction = value;
            if (eventSubscribeAction == null)
                return;
            eventSubscribeAction(AgileFlushingEndEventHandler);
        }
    }

    protected override Task OnLoaderKilled()
    {
        countDown = _appController.appConfig.network_batch_timeout;
        _timeManager.SecondPulse += TimeManager_ChangeHandler;
        waitingList = waitingList ?? new SortableEventBatch();
        sentList = sentList ?? new SortableEventBatch();
        _LAST_responses = new Dictionary<string, string>();
        SendTestEventsPeriodically();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sends random test events at random intervals when the event stress test is enabled.
    /// </summary>
    private async void SendTestEventsPeriodically()
    {
        try
        {
            bool enabled = ScriptEngine.instance.EvaluateFormula("event_stress_test_enabled").AsBool;
            if (!enabled)
                return;

            // A missing or malformed constant makes Parse throw, which ends the stress test
            // through the catch below.
            double interval = double.Parse(ScriptEngine.instance.GetConstant("EVENT_STRESS_TEST_INTERVAL"));
            int maxCount = int.Parse(ScriptEngine.instance.GetConstant("EVENT_STRESS_TEST_MAX_COUNT"));
            System.Random random = new System.Random();

            Debug.Log($"Event stress test is enabled with interval = {interval} and maxCount = {maxCount}");

            while (true)
            {
                // Each pause is uniformly random between 0 and interval seconds.
                await Task.Delay(TimeSpan.FromSeconds(random.NextDouble() * interval));

                for (int i = 0; i < random.Next(1, maxCount); i++)
                {
                    NetworkManager.instance.AddEvent("OnStressTest", new Dictionary<string, string>
                    {
                        { "RandomString", Guid.NewGuid().ToString() },
                        { "Number", testEventCounter.ToString() }
                    });
                    testEventCounter++;
                }
            }
        }
        catch (Exception ex)
        {
            // Because this method is async void, no caller can observe its exceptions; catching
            // here keeps the failure in the log.
            Debug.LogError("SendTestEventsPeriodically failed: " + ex);
        }
    }

    public bool IsPendingEventsBatchListEmpty()
    {
        if (waitingList == null || waitingList.Events == null)
            return true;
        // Pending means queued but not yet in flight: events already copied to sentList are
        // excluded.
        return waitingList.Events.Except(sentList.Events).Count() == 0;
    }

    public void ClearAndIgnoreBatchEventList()
    {
        if (waitingList == null || waitingList.Events == null)
            return;
        // Both lists are emptied together, so IsPendingEventsBatchListEmpty reports true
        // afterwards.
        waitingList.Events.Clear();
        sentList.Events.Clear();
    }

    private void LogEventBatch()
    {
        string log = "Sent -> events:[";
        foreach (NetworkEvent networkEvent in waitingList.Events)
        {
            log += "type:" + networkEvent.Type + " , sequenceNumber:" + networkEvent.SequenceNumber + " , timestamp:" + networkEvent.Timestamp + ", params: [";
            foreach (string key in networkEvent.Parameters.Keys)
                log += key + ":" + networkEvent.Parameters[key] + " , ";
            log += "]  ";

            ObservableNetworkEvent observableEvent = networkEvent as ObservableNetworkEvent;
            // Logging the batch also fires each event's sent callback, so this must run once per
            // send.
            observableEvent.sentCallback?.Invoke();
        }
        log += "]";
        Debug.Log(log);
    }

    private void SyncCallBackListener(NetworkResult result)
    {
    }

    private void TimeManager_ChangeHandler(TimeManager sender, TimeChangeEventArgs args)
    {
        countDown--;
        if (countDown <= 0)
        {
            // The countdown is reset even when training blocks the flush, so the next attempt
            // waits a full period. For example, with network_batch_timeout = 30 a flush is tried
            // every 30 second pulses.
            countDown = agileFlushing ? _appController.appConfig.network_batch_agile_timeout : _appController.appConfig.network_batch_timeout;
            if (!_trainingManager.locked)
                FlushBatchList();
        }
    }

    private void SaveEvents()
    {
        // Nothing is persisted while training is locked.
        if (_trainingManager.locked)
            return;

        SortableEventBatch batch = new SortableEventBatch();
        // In-flight events are saved ahead of queued ones, so a reload keeps both and preserves
        // their order.
        batch.Events.AddRange(sentList.Events);
        batch.Events.AddRange(waitingList.Events.Where(e => !sentList.Events.Contains(e)));
        UserPrefs.SetString(UserPrefs.prefKey.events, batch.GetJson());
    }

    public bool agileFlushing
    {
        get { return _agileFlushing; }
        set
        {
            if (_agileFlushing != value)
            {
                // Switching mode restarts the countdown from the new mode's timeout, so entering
                // agile mode does not wait out the remainder of the normal period.
                countDown = value ? _appController.appConfig.network_batch_agile_timeout : _appController.appConfig.network_batch_timeout;
                _agileFlushing = value;
            }
        }
    }

    public void StartAgileFlushing()
    {
        if (agileFlushing)
            return;
        agileFlushing = true;
        WaitForFlushAndRemoveAgileFlag();
    }

    public void StartAgileFlushingTillEventFire(Action<NetworkAgileFlushingRequirementEndHandler> subscribeAction, Action<NetworkAgileFlushingRequirementEndHandler> unsubscribeAction)
    {
        EventSubscribeAction = subscribeAction;
        // The setter may have refused the new action, so ownership is confirmed by comparing
        // before the unsubscribe action or the agile flag is touched.
        if (EventSubscribeAction == subscribeAction)
        {
            EventUnsubscribeAction = unsubscribeAction;
            agileFlushing = true;
            // Drops any flush-begin wait left by StartAgileFlushing, so that agile mode lasts
            // until the caller's event fires rather than ending at the next flush.
            EventsFlushBegin -= NetworkManager_EventsSentHandler;
        }
    }

    public void AgileFlushingEndEventHandler()
    {
        // Runs once per subscription: the handler removes itself first, which requires
        // EventUnsubscribeAction to still be set by StartAgileFlushingTillEventFire.
        EventUnsubscribeAction(AgileFlushingEndEventHandler);
        // With nothing left to send, agile mode ends now. Otherwise it stays on until the next
        // flush begins, which the following line waits for.
        if (IsPendingEventsBatchListEmpty())
            EndAgileFlushing();
        WaitForFlushAndRemoveAgileFlag();
    }

    private void WaitForFlushAndRemoveAgileFlag()
    {
        EventsFlushBegin += NetworkManager_EventsSentHandler;
    }

    private void NetworkManager_EventsSentHandler(NetworkManager sender, NetworkEventsSentArgs args)
    {
        EventsFlushBegin -= NetworkManager_EventsSentHandler;
        EndAgileFlushing();
    }

    private void EndAgileFlushing()
    {
        agileFlushing = false;
        EventSubscribeAction = null;
        EventUnsubscribeAction = null;
    }

    public static NetworkManager instance
    {
        get
        {
            // The lookup is cached after the first hit. It stays null while no NetworkManager
            // exists in the scene.
            if (_instance == null)
                _instance = FindObjectOfType<NetworkManager>();
            return _instance;
        }
    }

    private void OnDestroy()
    {
        if (_timeManager != null)
            _timeManager.SecondPulse -= TimeManager_ChangeHandler;
        // Clearing the events releases subscribers that would otherwise keep a reference to this
        // destroyed object.
        eventAdded = null;
        eventsFlushBegin = null;
        EventsReceived = null;
    }
}

public class SortableEventBatch : NetworkEventBatch
{
    /// <summary>
    /// Events starts as an empty list so batches can be filled with AddRange right away.
    /// </summary>
    public SortableEventBatch()
    {
        Events = new List<NetworkEvent>();
    }

    /**
	 * 	Returns the current EventBatch in protocol format for network sending 
	 */

    public byte[] GetBytes()
    {
        // The compact protocol is used for the bytes sent over the network, while GetJson produces
        // the text form used for persisted events.
        TMemoryBuffer tr = new TMemoryBuffer();
        TCompactProtocol t = new TCompactProtocol(tr);
        this.Write(t);
        return tr.GetBuffer();
    }
    public string GetJson()
    {
        TMemoryBuffer tr = new TMemoryBuffer();
        TJSONProtocol t = new TJSONProtocol(tr);
        this.Write(t);
        return System.Text.Encoding.Default.GetString(tr.GetBuffer());
    }
    public static string GetJson(NetworkEvent _event)
    {
        TMemoryBuffer tr = new TMemoryBuffer();
        TJSONProtocol t = new TJSONProtocol(tr);
        _event.Write(t);
        return System.Text.Encoding.Default.GetString(tr.GetBuffer());
    }
}

// A structure to present a result from a network request
public class NetworkResult
{
    // Constructs a network result object
    public NetworkResult(System.Net.HttpStatusCode response, NetworkResultStatus status)
    {
        this.response = response;
        this.status = status;
    }

    // Constructs a network result object with data
    public NetworkResult(System.Net.HttpStatusCode response, NetworkResultStatus status, byte[] data)
    {
        this.response = response;
        this.status = status;
        this.data = data;
    }

    // Gets the status of the network response
    public System.Net.HttpStatusCode response { get; }

    // Gets the success result of the network request
    public NetworkResultStatus status { get; }

    /// <summary>
    /// A byte stream for successfull responses with data
    /// </summary>
	public byte[] data { get; }

    public enum NetworkResultStatus
    {
        /// <summary>
        /// The request was a success
        /// </summary>
		Ok = 0,
        /// <summary>
        /// A system logical error returned by the application server.
        /// </summary>
		LogicalError,
        /// <summary>
        /// A server error by the application server. (like http500)
        /// </summary>
		ServerError,
        /// <summary>
        /// Network connection gets timeout or lost.
        /// </summary>
		Timeout,
        /// <summary>
        /// Unable to connect to network (Server not reachable)
        /// </summary>
		NetworkError,
        /// <summary>
        /// Unknown Error
        /// </summary>
        Unknown
    };
}

// A structure to present a HTTP network response
public class Request
{
    private SteppedDelayProvider stepDelayTimeoutProvider;

    public CallbackHandler NetworkCallback;
    public CallbackHandler FailureCallback;

    public Request(string _url, byte[] _parameters, CallbackHandler callback, CallbackHandler failCallback, RequestType _type, ContentType contentType = ContentType.PARAMETERS, bool reloadOnServerFailure = true)
    {
        url = _url;
        content = _parameters;
        NetworkCallback = callback;
        FailureCallback = failCallback;
        requestType = _type;
        this.contentType = contentType;
        this.sendReloadOnServerFailure = reloadOnServerFailure;
        retryCounter = 0;

        // The delay before retrying. Every time a request fails or timeouts, we delay it and retry.
        // Given values in sec (all configured in appconfig)
        stepDelayTimeoutProvider = new SteppedDelayProvider
        {
            initialDelay = TimeSpan.FromSeconds(AppController.instance.appConfig.http_request_timeout_initial),
            maxDelay = TimeSpan.FromSeconds(AppController.instance.appConfig.http_request_timeout_max),
            delayMultiplier = AppController.instance.appConfig.http_request_timeout_multiplier,
            timeToResetDelay = TimeSpan.FromSeconds(60),
        };
    }

    // Gets the request type, POST or GET
    public RequestType requestType { get; private set; }
    /// <summary>
    /// The content type of the request. Found at top of the request.
    /// </summary>
    public ContentType contentType { get; private set; }
    /// <summary>
    /// Sets if we should send Reload to client (to bring the user to login screen) OnServerFailure.
    /// </summary>
    public bool sendReloadOnServerFailure { get; private set; }

    /// <summary>
    /// The address to send the request to.
    /// May not contain any parameters.
    /// </summary>
    public string url { get; private set; }

    /// <summary>
    /// The serialized content of the request.
    /// This may be a combination of POST parameters or
    /// a payload for PUT methods.
    /// </summary>
    public byte[] content { get; private set; }

    /// <summary>
    /// Number of retries since the first attempt.
    /// </summary>
    public int retryCounter { get; private set; }

    /// <summary>
    /// Sends the network request and await the result.
    /// </summary>
    public async Task<NetworkResult> SendRequestAsync()
    {
        // Requests are only sent from the main thread. Calls from other threads are dispatched
        // there, and the result or exception comes back through the TaskCompletionSource.
        if (MainThreadWatchdog.CheckIfMainThread())
        {
            return await SendRequestFromMainThreadAsync();
        }
        else
        {
            TaskCompletionSource<NetworkResult> tcs = new TaskCompletionSource<NetworkResult>();

            Loom.DispatchToMainThread(async () =>
            {
                try
                {
                    var result = await SendRequestFromMainThreadAsync();
                    tcs.SetResult(result);
                }
                catch (Exception ex)
                {
                    tcs.SetException(ex);
                }
            }, false, true);

            return await tcs.Task;
        }
    }

    /// <summary>
    /// Sends the network request and await the result.
    /// </summary>
    private async Task<NetworkResult> SendRequestFromMainThreadAsync()
    {
        NetworkResult result = null;

        while (true)
        {
            result = await HttpRequestManager.SendRequest(this, stepDelayTimeoutProvider.GetRetryDelay());

            // A logical error is a final answer from the server, so it is returned through
            // NetworkCallback like a success and never retried. All other statuses are retried.
            if (result.status == NetworkResult.NetworkResultStatus.Ok || result.status == NetworkResult.NetworkResultStatus.LogicalError)
            {
                // invoke delegates on result.
                NetworkCallback?.Invoke(result);

                return result;
            }

            Debug.Log($"Request to {url} failed with server error {result.response}; retryCounter is {retryCounter}.");

            // This is to prevent the unwanted "computer overheat" when something's going wrong on the server.
            await Task.Delay(TimeSpan.FromSeconds(0.5));

            retryCounter++;

            // The loop always makes at least one attempt. With network_retry_count = 3, attempts
            // 1, 2 and 3 fail, retryCounter reaches 3, and the loop stops after three attempts in
            // total. A count of 0 or 1 gives a single attempt.
            if (retryCounter >= AppController.instance.appConfig.network_retry_count)
                break;
        }

        // result is never null here because the loop body ran at least once.
        Debug.LogError($"Request failed (Server error: {result.response}) after {retryCounter} retries for url '{url}'.");

        // invoke delegate on result after retrying with failure.
        FailureCallback?.Invoke(result);

        // The failure callback runs before the login redirect is queued. The exception is thrown
        // either way, so callers of SendRequestAsync must handle NetworkRequestException.
        if (sendReloadOnServerFailure)
            // Proceeds to the login screen if there's a server error.
            Loom.DispatchToMainThread(() => GameManager.instance.HandleServerErrorCode(result.response, result.status == NetworkResult.NetworkResultStatus.NetworkError));

        throw new NetworkRequestException(result.response);
    }

    public delegate void CallbackHandler(NetworkResult result);

    public enum ContentType
    {
        PARAMETERS = 0,
        JSON = 1,
    }

    public enum RequestType
    {
        POST = 0,
        GET = 1,
    }
}

public class NetworkRequestException : Exception
{
    public NetworkRequestException(System.Net.HttpStatusCode statusCode)
    {
        StatusCode = statusCode;
    }

    public System.Net.HttpStatusCode StatusCode { get; set; }
}
