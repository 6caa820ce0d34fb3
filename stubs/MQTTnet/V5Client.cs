// Stand-in for the old MQTTnet 2.x client API: the client and its options, handing every call on to MQTTnet 5.
extern alias mqtt5;

using System;
using System.Buffers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MQTTnet.Protocol;
using V5 = mqtt5::MQTTnet;

namespace MQTTnet.Client
{
    /// <summary>Builds the options of an MQTTnet 5 client; it speaks MQTT 3.1.1, as the old client did.</summary>
    public class MqttClientOptionsBuilder
    {
        private readonly V5.MqttClientOptionsBuilder _builder = new V5.MqttClientOptionsBuilder()
            .WithProtocolVersion(V5.Formatter.MqttProtocolVersion.V311);

        public MqttClientOptionsBuilder WithClientId(string clientId)
        {
            _builder.WithClientId(clientId);
            return this;
        }

        public MqttClientOptionsBuilder WithTcpServer(string host, int port)
        {
            _builder.WithTcpServer(host, port);
            return this;
        }

        public MqttClientOptionsBuilder WithCleanSession(bool cleanSession)
        {
            _builder.WithCleanSession(cleanSession);
            return this;
        }

        public MqttClientOptionsBuilder WithKeepAlivePeriod(TimeSpan period)
        {
            _builder.WithKeepAlivePeriod(period);
            return this;
        }

        public IMqttClientOptions Build()
        {
            return new V5Options { options = _builder.Build() };
        }
    }

    internal class V5Options : IMqttClientOptions
    {
        internal V5.MqttClientOptions options;
    }
}

namespace MQTTnet
{
    using MQTTnet.Client;
    using MQTTnet.Exceptions;

    /// <summary>
    /// An old-shape client over an MQTTnet 5 client: old messages, filters and result codes are mapped to and
    /// from the new ones, and the library's communication errors are thrown as the old exception.
    /// </summary>
    internal class V5Client : IMqttClient
    {
        private readonly V5.IMqttClient _client = new V5.MqttClientFactory().CreateMqttClient();

        public V5Client()
        {
            _client.ApplicationMessageReceivedAsync += e =>
            {
                ApplicationMessageReceived?.Invoke(this, new MqttApplicationMessageReceivedEventArgs(new MqttApplicationMessage
                {
                    Topic = e.ApplicationMessage.Topic,
                    Payload = e.ApplicationMessage.Payload.ToArray(),
                    QualityOfServiceLevel = (MqttQualityOfServiceLevel)e.ApplicationMessage.QualityOfServiceLevel,
                    Retain = e.ApplicationMessage.Retain
                }));
                return Task.CompletedTask;
            };
        }

        public event EventHandler<MqttApplicationMessageReceivedEventArgs> ApplicationMessageReceived;

        public bool IsConnected => _client.IsConnected;

        public Task<MqttClientConnectResult> ConnectAsync(IMqttClientOptions options)
        {
            return Call(async () =>
            {
                // Options made anywhere but this file's builder throw InvalidCastException here,
                // where the 2.x client takes any IMqttClientOptions; the returned result is always
                // empty.
                await _client.ConnectAsync(((V5Options)options).options);
                return new MqttClientConnectResult();
            });
        }

        public Task DisconnectAsync()
        {
            return Call(() => _client.DisconnectAsync(new V5.MqttClientDisconnectOptions()));
        }

        public Task<IList<MqttSubscribeResult>> SubscribeAsync(IEnumerable<TopicFilter> topicFilters)
        {
            var builder = new V5.MqttClientSubscribeOptionsBuilder();
            foreach (var filter in topicFilters)
                builder.WithTopicFilter(filter.Topic, (V5.Protocol.MqttQualityOfServiceLevel)filter.QualityOfServiceLevel);
            // Result codes 0 to 2 pass through as the granted QoS. Any other code becomes Failure,
            // the only refusal code the old enum has, whether it is 0x80 or another MQTTnet 5
            // reason such as 0x87.
            return Call(async () => (IList<MqttSubscribeResult>)(await _client.SubscribeAsync(builder.Build())).Items
                .Select(item => new MqttSubscribeResult(
                    new TopicFilter(item.TopicFilter.Topic, (MqttQualityOfServiceLevel)item.TopicFilter.QualityOfServiceLevel),
                    (int)item.ResultCode <= 2 ? (MqttSubscribeReturnCode)item.ResultCode : MqttSubscribeReturnCode.Failure))
                .ToList());
        }

        public Task UnsubscribeAsync(IEnumerable<string> topics)
        {
            var builder = new V5.MqttClientUnsubscribeOptionsBuilder();
            foreach (var topic in topics)
                builder.WithTopicFilter(topic);
            return Call(() => _client.UnsubscribeAsync(builder.Build()));
        }

        public Task PublishAsync(IEnumerable<MqttApplicationMessage> applicationMessages)
        {
            return Call(async () =>
            {
                foreach (var message in applicationMessages)
                    await _client.PublishAsync(new V5.MqttApplicationMessageBuilder()
                        .WithTopic(message.Topic)
                        .WithPayload(message.Payload)
                        .WithQualityOfServiceLevel((V5.Protocol.MqttQualityOfServiceLevel)message.QualityOfServiceLevel)
                        .WithRetainFlag(message.Retain)
                        .Build());
            });
        }

        public void Dispose()
        {
            _client.Dispose();
        }

        private static Task Call(Func<Task> call)
        {
            return Call(async () => { await call(); return 0; });
        }

        /// <summary>
        /// Only MQTTnet 5's MqttCommunicationException and its subclasses are rethrown, as the old
        /// exception with the same message and the original inside. Every other exception passes
        /// through unchanged.
        /// </summary>
        private static async Task<T> Call<T>(Func<Task<T>> call)
        {
            try
            {
                return await call();
            }
            catch (V5.Exceptions.MqttCommunicationException e)
            {
                throw new MqttCommunicationException(e);
            }
        }
    }
}
