/*
 * Extends a network event with an instant flag and callbacks for when it is sent and when it is
 * received.
 */
using System;
using Thrift;

public class ObservableNetworkEvent : NetworkEvent
{
	public bool instant;

	public Action sentCallback;

	public Action receivedCallback;
}
