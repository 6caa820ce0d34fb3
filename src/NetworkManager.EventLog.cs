using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;
using static NetEvent;

/// <summary>
/// The event log: play is applied locally, then queued here as numbered events and sent to the
/// server in batches. Unsent events are kept in UserPrefs and sent again after a restart; the
/// server skips those it has already applied by their sequence numbers.
/// </summary>
public partial class NetworkManager
{
    /// <summary>
    /// Queues an event, numbered after the last one. instant sends it at once; sentCallback runs
    /// when it goes out and receivedCallback when the server has answered.
    /// </summary>
    public void AddEvent(string type, Dictionary<string, string> parameters, bool instant = false, Action sentCallback = null, Action receivedCallback = null)
    {
        ObservableNetworkEvent networkEvent = new ObservableNetworkEvent
        {
            Type = type,
            SequenceNumber = ++PersistanceScript.Instance.LastSequenceNumber,
            Timestamp = TimeManagerCore.UtcNowTimestamp,
            Parameters = parameters ?? new Dictionary<string, string>(),
            instant = instant,
            sentCallback = sentCallback,
            receivedCallback = receivedCallback
        };
        addEventSemaphore.Run(() =>
        {
            waitingList.Events.Add(networkEvent);
            SaveEvents();
            if (eventAdded != null)
                eventAdded(this, new NetworkEventAddedArgs(networkEvent));
            if (instant)
                FlushBatchList();
            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// Sends every queued event, those of a failed send first, and raises EventsReceived with the
    /// server's answer. Events stay queued until the server has taken them.
    /// </summary>
    public Task FlushBatchList()
    {
        return flushEventSemaphore.Run(async () =>
        {
            if (waitingList == null || waitingList.Events.Count == 0)
                return;
            sentList.Events.AddRange(waitingList.Events.Except(sentList.Events));
            if (eventsFlushBegin != null)
                eventsFlushBegin(this, new NetworkEventsSentArgs(sentList));
            LogEventBatch();
            List<NetworkEvent> sent = sentList.Events.ToList();
            NetworkResult result;
            try
            {
                result = await new Request(_appController.baseURL + "event/batch", sentList.GetBytes(), null, null,
                    Request.RequestType.POST, Request.ContentType.PARAMETERS, true).SendRequestAsync();
            }
            catch (NetworkRequestException)
            {
                // The request has already reported the failure; the events wait for the next flush.
                return;
            }
            if (result.status != NetworkResult.NetworkResultStatus.Ok)
            {
                Debug.LogError("The server refused the event batch: " + result.response);
                return;
            }
            waitingList.Events.RemoveAll(sent.Contains);
            sentList.Events.Clear();
            SaveEvents();
            foreach (NetworkEvent networkEvent in sent)
                ((ObservableNetworkEvent)networkEvent).receivedCallback?.Invoke();
            if (EventsReceived != null)
                EventsReceived(this, new NetworkReceivedEventArgs(result, sent));
        });
    }

    /// <summary>
    /// Queues again the events a previous run saved and the server has not applied yet, so that
    /// new events are numbered after them.
    /// </summary>
    public void LoadSavedEvents()
    {
        waitingList = new SortableEventBatch();
        sentList = new SortableEventBatch();
        string json = UserPrefs.GetString(UserPrefs.prefKey.events);
        if (string.IsNullOrEmpty(json))
            return;
        NetworkEventBatch saved = new NetworkEventBatch();
        saved.Read(new TJSONProtocol(new TMemoryBuffer(Encoding.UTF8.GetBytes(json))));
        foreach (NetworkEvent networkEvent in saved.Events.Where(x => x.SequenceNumber > PersistanceScript.Instance.LastSequenceNumber))
        {
            waitingList.Events.Add(new ObservableNetworkEvent
            {
                Type = networkEvent.Type,
                SequenceNumber = networkEvent.SequenceNumber,
                Timestamp = networkEvent.Timestamp,
                Parameters = networkEvent.Parameters
            });
        }
        if (waitingList.Events.Count > 0)
            PersistanceScript.Instance.LastSequenceNumber = waitingList.Events.Max(x => x.SequenceNumber);
    }
}
