// Stand-in for the game's server: its MQTT broker, on 127.0.0.1 only, over the served MQTTnet.Server 5 package.
extern alias mqtt5;

using System;
using System.Net;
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
            _server.StartAsync().GetAwaiter().GetResult();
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
