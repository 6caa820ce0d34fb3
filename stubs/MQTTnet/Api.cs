// Stand-in for the old MQTTnet 2.x client API: the types the game's files name, in their old namespaces.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MQTTnet.Client;
using MQTTnet.Protocol;

namespace MQTTnet
{
    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public byte[] Payload { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
        public bool Retain { get; set; }
    }

    public class MqttApplicationMessageReceivedEventArgs : EventArgs
    {
        public MqttApplicationMessageReceivedEventArgs(MqttApplicationMessage applicationMessage)
        {
            ApplicationMessage = applicationMessage;
        }

        public MqttApplicationMessage ApplicationMessage { get; }
    }

    public interface IApplicationMessagePublisher
    {
        Task PublishAsync(IEnumerable<MqttApplicationMessage> applicationMessages);
    }

    public class TopicFilter
    {
        public TopicFilter(string topic, MqttQualityOfServiceLevel qualityOfServiceLevel)
        {
            Topic = topic;
            QualityOfServiceLevel = qualityOfServiceLevel;
        }

        public string Topic { get; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; }
    }

    public class MqttFactory
    {
        public IMqttClient CreateMqttClient()
        {
            return new V5Client();
        }
    }
}

namespace MQTTnet.Client
{
    public interface IMqttClientOptions
    {
    }

    /// <summary>
    /// Unlike the MQTTnet 2.x interface, which also declares Connected and Disconnected events,
    /// this one has only ApplicationMessageReceived.
    /// </summary>
    public interface IMqttClient : IApplicationMessagePublisher, IDisposable
    {
        event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;

        bool IsConnected { get; }

        Task<MqttClientConnectResult> ConnectAsync(IMqttClientOptions options);
        Task DisconnectAsync();
        Task<IList<MqttSubscribeResult>> SubscribeAsync(IEnumerable<TopicFilter> topicFilters);
        Task UnsubscribeAsync(IEnumerable<string> topics);
    }

    public static class MqttClientExtensions
    {
        public static Task<IList<MqttSubscribeResult>> SubscribeAsync(this IMqttClient client, string topic, MqttQualityOfServiceLevel qualityOfServiceLevel = MqttQualityOfServiceLevel.AtMostOnce)
        {
            return client.SubscribeAsync(new[] { new TopicFilter(topic, qualityOfServiceLevel) });
        }

        public static Task UnsubscribeAsync(this IMqttClient client, params string[] topics)
        {
            return client.UnsubscribeAsync((IEnumerable<string>)topics);
        }
    }

    /// <summary>
    /// Carries nothing here, unlike the 2.x result, which reports IsSessionPresent.
    /// </summary>
    public class MqttClientConnectResult
    {
    }

    public class MqttClientConnectedEventArgs : EventArgs
    {
        /// <summary>
        /// Drops its argument, where the 2.x class keeps it as IsSessionPresent.
        /// </summary>
        public MqttClientConnectedEventArgs(bool isSessionPresent)
        {
        }
    }

    public class MqttClientDisconnectedEventArgs : EventArgs
    {
        /// <summary>
        /// Drops both arguments, where the 2.x class exposes them as ClientWasConnected and
        /// Exception.
        /// </summary>
        public MqttClientDisconnectedEventArgs(bool clientWasConnected, Exception exception)
        {
        }
    }

    public class MqttSubscribeResult
    {
        public MqttSubscribeResult(TopicFilter topicFilter, MqttSubscribeReturnCode returnCode)
        {
            TopicFilter = topicFilter;
            ReturnCode = returnCode;
        }

        public TopicFilter TopicFilter { get; }
        public MqttSubscribeReturnCode ReturnCode { get; }
    }
}

namespace MQTTnet.Exceptions
{
    public class MqttCommunicationException : Exception
    {
        public MqttCommunicationException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2
    }

    public enum MqttSubscribeReturnCode
    {
        SuccessMaximumQoS0 = 0,
        SuccessMaximumQoS1 = 1,
        SuccessMaximumQoS2 = 2,
        Failure = 0x80
    }

    /// <summary>A later MQTTnet name for a refused subscription, kept as the old return code so the two compare.</summary>
    public static class MqttClientSubscribeResultCode
    {
        public const MqttSubscribeReturnCode UnspecifiedError = MqttSubscribeReturnCode.Failure;
    }
}
