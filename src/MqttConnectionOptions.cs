/*
 * Plain mutable settings bag for an MQTT client connection, holding values only with no validation
 * or logic.
 */
using System;
using MQTTnet.Protocol;

public class MqttConnectionOptions
{
    public bool CleanSession { get; set; }
    public MqttQualityOfServiceLevel QosLevels { get; set; }
    public TimeSpan KeepAliveInterval { get; set; }
    public string ProperBrokerHostName { get; set; }
    public int ProperPort { get; set; }
}
