using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Exceptions;
using MQTTnet.Protocol;

/// <summary>
/// Class was constructed with the MQTTnet PersistentClient wiki example as a basis.
/// </summary>
class PersistentMqttClient : IMqttClient
{
    public event EventHandler<MqttClientConnectedEventArgs> Connected;
    public event EventHandler<MqttClientDisconnectedEventArgs> Disconnected;
    public event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;
    public event EventHandler ConnectionAttemptFailed;

    private IMqttClient client;

    private bool isSupposedToBeConnected;

    private readonly TimeSpan periodicConnectionCheckInterval = TimeSpan.FromSeconds(1);

    private readonly List<string> topics = new List<string>();

    private readonly TimeSpan initialRetryDelay = TimeSpan.FromSeconds(.5);
    private readonly TimeSpan timeToResetDelay = TimeSpan.FromSeconds(60);
    private readonly TimeSpan maxDelay = TimeSpan.FromSeconds(15);

    private TimeSpan currentRetryDelay = TimeSpan.FromSeconds(.5);
    private DateTime lastTimeRetryDelayRequested = DateTime.MinValue;

    private enum ConnectionState
    {
        NotConnected,
        Connected,
        Connecting,
    }

    public PersistentMqttClient(MqttConnectionOptions connectionOptions, IMqttClientOptions clientOptions)
    {
        this.mqttConnectionOptions = connectionOptions;
        this.mqttClientOptions = clientOptions;

        MqttFactory factory = new MqttFactory();
        this.client = factory.CreateMqttClient();
        // The handler is attached once to the single inner client. That client is reused for every
        // reconnect.
        this.client.ApplicationMessageReceived += mqttClient_ReceivedHandler;
    }

    public bool IsConnected { get { return this.connectionState == ConnectionState.Connected; } }

    public IReadOnlyList<string> subscribedTopics => this.topics;

    public MqttConnectionOptions mqttConnectionOptions { get; private set; }

    public IMqttClientOptions mqttClientOptions { get; private set; }

    /// <summary>
    /// The state is computed each time, not stored. NotConnected means no connect was requested, or
    /// DisconnectAsync cleared the flag. Connecting means a connection is wanted but the underlying
    /// client is down.
    /// </summary>
    private ConnectionState connectionState
    {
        get
        {
            if (!isSupposedToBeConnected)
                return ConnectionState.NotConnected;
            if (client.IsConnected)
                return ConnectionState.Connected;
            return ConnectionState.Connecting;
        }
    }

    private async void PeriodicConnectionCheck()
    {
        do
        {
            await Task.Delay(periodicConnectionCheckInterval);
            // The loop ends at most one interval after DisconnectAsync clears the flag. It does
            // not reconnect once that flag is false.
            if (!client.IsConnected && isSupposedToBeConnected)
            {
                UnityEngine.Debug.LogWarning("Periodic check found out that mqtt is not connected. Will force it.");
                // Connect keeps looping until connected, so this await can take several retry
                // delays.
                try { await Connect(); } catch (MqttCommunicationException ex) { UnityEngine.Debug.LogWarning("Reconnecting to mqtt server failed with error '" + ex.Message + "'."); }
                await Task.Delay(GetConnectRetryDelay()); // Don't want to tight-loop here anyway.
            }
        } while (isSupposedToBeConnected);
    }

    private async Task<MqttClientConnectResult> Connect()
    {
        UnityEngine.Debug.Log($"mqttLog: 3: (client.isConnected={client.IsConnected}, isSupposedToBeConnected={isSupposedToBeConnected})");
        // The flag is set before the first attempt. Callers waiting in EnsureConnected then block
        // until connected instead of throwing.
        isSupposedToBeConnected = true;

        MqttClientConnectResult result = null;
        var host = mqttConnectionOptions.ProperBrokerHostName;
        var port = mqttConnectionOptions.ProperPort;
        var options = mqttClientOptions;
        // This retries until connected and never gives up. If the client is already connected, the
        // loop is skipped and the result is null.
        while (!client.IsConnected)
        {
            UnityEngine.Debug.Log($"Connecting to mqtt server {host}:{port}");
            result = await TryToConnect(options, host, port);
            if (client.IsConnected)
            {
                UnityEngine.Debug.Log($"Mqtt connection to {host}:{port} established at {DateTime.Now}");
                // AfterConnect is not awaited. Connect returns before the stored topics are
                // subscribed again.
                AfterConnect();
            }
            else
                await Task.Delay(GetConnectRetryDelay());
        }

        return result;
    }

    private async void AfterConnect()
    {
        // The loop works on a copy, so a SubscribeAsync that adds topics meanwhile does not break
        // it.
        foreach (var topic in topics.ToArray())
        {
            while (client.IsConnected)
            {
                try
                {
                    // NOTE: subscribing might fail even right after connecting.
                    // We retry until ok. Individual topic subscribes work fine.
                    await client.SubscribeAsync(topic); // Will use default QoS.
                    break;
                }
                catch (MqttCommunicationException ex)
                {
                    // NOTE: this exception is expected in case of disconnects and we can just move on.
                    UnityEngine.Debug.LogWarning($"MqttCommunicationException thrown {ex.Message} on subscribing after connect. Will retry.");

                    // Add sleep so we don't tight loop when failing to subscribe,
                    // which might happen due to some weird bug.
                    await Task.Delay(100);
                }
            }
            // The Connected event is skipped when the link drops partway through. It is raised
            // only after every stored topic has been subscribed again.
            if (!client.IsConnected)
                return; // will re-run after reconnect
        }

        if (Connected != null)
            Connected(this, new MqttClientConnectedEventArgs(true));
    }

    public Task<MqttClientConnectResult> ConnectAsync(IMqttClientOptions options)
    {
        // We don't support this because our options are requested from csm as we don't have the info ourselves
        // and we either support both or neither.
        // Also, don't confuse the developer by having several ways of doing this.
        throw new NotSupportedException("Use ConnectAsync() instead.");
    }

    public async Task<MqttClientConnectResult> ConnectAsync()
    {
        UnityEngine.Debug.Log("Connecting to mqtt server...");
        // The periodic check is started here without awaiting it. It runs until a disconnect is
        // requested.
        var result = await Connect();
        // Trigger periodic connection check now that we have connected. A bit yucky with the event mechanism and all, but OK.
        // But this cannot go in Connect(), since that function is also called in the middle of the periodic check.
        PeriodicConnectionCheck();
        return result;
    }

    /// <summary>
    /// Doubles the delay on each request up to a maximum, and resets it after a quiet period.
    /// </summary>
    /// <returns>A delay for use when retrying to connect.</returns>
    private TimeSpan GetConnectRetryDelay()
    {
        // The first request, or any request over 60 s after the previous one, restarts at 0.5 s;
        // otherwise the delay doubles. Requests close together give 0.5, 1, 2, 4, 8, then 15 s.
        // The 15 s cap comes from the check below.
        if ((DateTime.Now - this.lastTimeRetryDelayRequested) > this.timeToResetDelay)
            this.currentRetryDelay = this.initialRetryDelay;
        else
            this.currentRetryDelay = TimeSpan.FromSeconds(this.currentRetryDelay.TotalSeconds *2);

        if (this.currentRetryDelay > this.maxDelay)
            this.currentRetryDelay = this.maxDelay;

        // The timestamp is taken on every request, so the delay only drops back after 60 s without
        // any retries.
        this.lastTimeRetryDelayRequested = DateTime.Now;
        return this.currentRetryDelay;
    }

    private void mqttClient_ReceivedHandler(object sender, MqttApplicationMessageReceivedEventArgs e)
    {
        if (this.ApplicationMessageReceived == null)
        {
            return;
        }
        // Messages are forwarded with this wrapper as sender, so handlers keep working across
        // reconnects.
        this.ApplicationMessageReceived(this, e);
    }

    private async Task<MqttClientConnectResult> TryToConnect(IMqttClientOptions options, String host, int port)
    {
        MqttClientConnectResult result = null;
        try
        {
            result = await client.ConnectAsync(options);
        }
        catch (Exception ex) /* in particular, MqttCommunicationTimedOutException and SocketException */
        {
            UnityEngine.Debug.LogWarning($"Connecting to mqtt server {host}:{port} failed at {DateTime.Now}. error: {ex} ###");
            if (this.ConnectionAttemptFailed != null)
            {
                this.ConnectionAttemptFailed(this, new EventArgs());
            }
            result = null;
        }
        return result;
    }

    private async Task EnsureConnected()
    {
        // This throws only when no connection is wanted. During a reconnect it instead polls every
        // 100 ms with no time limit.
        if (this.connectionState == ConnectionState.NotConnected)
        {
            UnityEngine.Debug.LogError("PersistentMqttClient is not initialized or something has gone very wrong.");
            throw new Exception("PersistentMqttClient is not initialized or something has gone very wrong.");
        }
        if (this.connectionState != ConnectionState.Connected)
        {
            UnityEngine.Debug.LogWarning($"mqtt connection is not currently available. Will wait for reconnect. (isSupposedToBeConnected={isSupposedToBeConnected})");
            do
            {
                await Task.Delay(100);
            } while (this.connectionState == ConnectionState.Connecting);
            if (this.connectionState == ConnectionState.NotConnected)
                throw new Exception("PersistentMqttClient was disconnected while waiting for reconnect.");
            UnityEngine.Debug.LogWarning($"mqtt connection appears to be reconnected. Will continue whatever I was doing.");
        }
    }

    public async Task DisconnectAsync()
    {
        // The flag is cleared first, so the periodic check and pending EnsureConnected callers
        // stop treating the loss as temporary.
        this.isSupposedToBeConnected = false;
        if (this.client.IsConnected)
        {
            await client.DisconnectAsync();
            if (this.Disconnected != null)
            {
                // This event fires only when a live connection was closed here. Drops found by the
                // periodic check do not raise it.
                this.Disconnected(this, new MqttClientDisconnectedEventArgs(true, null));
            }
        }
    }

    public async Task<IList<MqttSubscribeResult>> SubscribeAsync(IEnumerable<TopicFilter> topicFilters)
    {
        // Topics are stored before waiting for the connection, with no duplicates. A reconnect in
        // the meantime therefore already subscribes them again.
        this.topics.AddRange(topicFilters.Select(x => x.Topic).Where(x => !topics.Contains(x)).ToArray());

        await EnsureConnected();
        UnityEngine.Debug.Log($"Subscribing to mqtt topics {string.Join(", ", topicFilters.Select(x => x.Topic))}");
        IList<MqttSubscribeResult> results = null;
        try
        {
            results = await client.SubscribeAsync(topicFilters);
        }
        catch (MqttCommunicationException ex)
        {
            // NOTE: this exception is expected in case of disconnects and we can just move on.
            UnityEngine.Debug.LogWarning($"MqttCommunicationException thrown ({ex.Message}) on SubscribeAsync. Will retry.");

            // Add sleep so we don't tight loop when failing to subscribe,
            // which might happen due to some weird bug.
            await Task.Delay(100);

            // The retry calls the method again, so the topic store and the connection wait are run
            // again as well.
            return await SubscribeAsync(topicFilters); // again ...
        }

        // Remove failed subscribes from our retry store.
        foreach (var r in results)
            if (r.ReturnCode == MqttSubscribeReturnCode.Failure)
            {
                UnityEngine.Debug.LogWarning($"Subscribe failed for mqtt topic {r.TopicFilter.Topic}.");
                topics.Remove(r.TopicFilter.Topic);
            }

        return results;
    }

    private MqttSubscribeReturnCode GetSubscribeSuccessReturnCode()
    {
        switch (this.mqttConnectionOptions.QosLevels)
        {
            case MqttQualityOfServiceLevel.AtMostOnce:
                return MqttSubscribeReturnCode.SuccessMaximumQoS0;
            case MqttQualityOfServiceLevel.AtLeastOnce:
                return MqttSubscribeReturnCode.SuccessMaximumQoS1;
            case MqttQualityOfServiceLevel.ExactlyOnce:
                return MqttSubscribeReturnCode.SuccessMaximumQoS2;
            default:
                return MqttSubscribeReturnCode.SuccessMaximumQoS0;
        }
    }

    public async Task UnsubscribeAsync(IEnumerable<string> topics)
    {
        await EnsureConnected();
        try
        {
            // Topics leave the store only after the broker accepts the unsubscribe. If it fails,
            // they stay and are subscribed again on reconnect.
            await client.UnsubscribeAsync(topics);
            // The parameter hides the field, so the store is only reached through this.topics.
            foreach (var topic in topics)
                this.topics.Remove(topic);
        }
        catch (MqttCommunicationException ex)
        {
            UnityEngine.Debug.LogWarning($"MqttCommunicationException thrown ({ex.Message}) on UnsubscribeAsync. Will retry.");
            // Add sleep so we don't tight loop when failing to unsubscribe,
            // which might happen due to some weird bug.
            await Task.Delay(100);

            await UnsubscribeAsync(topics); // again ...
        }
    }

    public async Task PublishAsync(IEnumerable<MqttApplicationMessage> applicationMessages)
    {
        await EnsureConnected();
        try
        {
            await ((IApplicationMessagePublisher)client).PublishAsync(applicationMessages);
        }
        catch (MqttCommunicationException ex)
        {
            // NOTE: this exception is expected in case of disconnects and we can just move on.
            UnityEngine.Debug.LogWarning($"MqttCommunicationException thrown ({ex.Message}) on PublishAsync. Will retry.");

            // Add sleep so we don't tight loop when failing to publish,
            // which might happen due to some weird bug.
            await Task.Delay(100);

            await PublishAsync(applicationMessages); // again ...
        }
    }

    public void Dispose()
    {
        this.isSupposedToBeConnected = false;
        client.Dispose();
    }
}
