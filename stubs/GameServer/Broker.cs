// Stand-in for the game's server: its MQTT broker, on 127.0.0.1 only, over the served MQTTnet.Server 5 package.
extern alias mqtt5;

using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading.Tasks;
using mqtt5::MQTTnet;
using mqtt5::MQTTnet.Protocol;
using mqtt5::MQTTnet.Server;

namespace GameServer
{
    /// <summary>
    /// An anonymous plain-TCP broker: clients subscribe and publish to exact topics and it relays;
    /// the server publishes its own notifications into it.
    /// </summary>
    public class Broker : IDisposable
    {
        private MqttServer _server;
        private readonly ConcurrentDictionary<string, bool> _subscribed = new ConcurrentDictionary<string, bool>();

        public void Start(int port)
        {
            MqttServerFactory factory = new MqttServerFactory();
            MqttServerOptions options = factory.CreateServerOptionsBuilder()
                .WithDefaultEndpoint()
                .WithDefaultEndpointBoundIPAddress(IPAddress.Loopback)
                .WithDefaultEndpointBoundIPV6Address(IPAddress.None)
                .WithDefaultEndpointPort(port)
                .Build();
            _server = factory.CreateMqttServer(options);
            _server.ClientSubscribedTopicAsync += e =>
            {
                _subscribed[e.TopicFilter.Topic] = true;
                return Task.CompletedTask;
            };
            _server.StartAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Whether a client has subscribed the topic: what the broker sends to it from then on reaches that client.
        /// </summary>
        public bool Subscribed(string topic)
        {
            return _subscribed.ContainsKey(topic);
        }

        /// <summary>
        /// Sends the payload to every client subscribed to the topic, as the clients do: QoS 1, not retained.
        /// </summary>
        public void Publish(string topic, byte[] payload)
        {
            MqttApplicationMessage message = new MqttApplicationMessageBuilder()
                .WithTopic(topic)
                .WithPayload(payload)
                .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
                .Build();
            InjectedMqttApplicationMessage injected = new InjectedMqttApplicationMessage(message) { SenderClientId = "server" };
            _server.InjectApplicationMessage(injected).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            if (_server == null)
                return;
            _server.StopAsync(new MqttServerStopOptions()).GetAwaiter().GetResult();
            _server.Dispose();
            _server = null;
        }
    }
}
