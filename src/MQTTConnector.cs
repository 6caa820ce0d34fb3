/*
 * Two MQTTException subtypes signal a failed subscription and a client that is not connected, each
 * passing the topic to the base constructor.
 */
using MQTTnet;
using System;

public class MQTTSubscriptionFailed : MQTTException
{
    public MQTTSubscriptionFailed(string topic) : base(topic)
    {
    }
    /// <summary>
    /// This overload also hands the underlying cause to the base as its inner exception.
    /// </summary>
    public MQTTSubscriptionFailed(string topic, Exception innerException) : base(topic, innerException)
    {
    }
}
public class MQTTClientIsNotConnected : MQTTException
{
    public MQTTClientIsNotConnected(string topic) : base(topic)
    {
    }
    public MQTTClientIsNotConnected(string topic, Exception innerException) : base(topic, innerException)
    {
    }
}
