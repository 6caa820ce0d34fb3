/*
 * Exception that carries the MQTT topic an operation concerned, optionally wrapping the exception
 * that caused it.
 */
using System;

public class MQTTException : Exception
{
    public MQTTException(string topic)
    {
        this.Topic = topic;
    }

    public MQTTException(string topic, Exception innerException)
        : base(string.Empty, innerException)
    {
        this.Topic = topic;
    }

    public string Topic { get; }
}
