/*
 * Defines event args and delegates that NetworkManager handlers receive when an event is added,
 * when a batch is sent and when a result arrives. NetworkReceivedEventArgs decodes the result
 * bytes into NetworkResultData during construction, using Thrift's compact protocol.
 */
using System;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

public class NetEvent
{
	#region --- NetworkEvent ---
	public class NetworkEventAddedArgs : EventArgs
	{
		public ObservableNetworkEvent nevent;

		public NetworkEventAddedArgs (ObservableNetworkEvent nevent)
		{
			this.nevent = nevent;
		}
	}

	public delegate void NetworkEventAddedHandler(NetworkManager sender, NetworkEventAddedArgs args);
	#endregion

	#region --- NetworkEventBatch ---
	public class NetworkEventsSentArgs : EventArgs
	{
		public NetworkEventBatch eventBatch;

		public NetworkEventsSentArgs (NetworkEventBatch eventBatch)
		{
			this.eventBatch = eventBatch;
		}
	}

	public delegate void NetworkEventsSentHandler(NetworkManager sender, NetworkEventsSentArgs args);
	#endregion

	#region --- NetworkResult ---
	public class NetworkReceivedEventArgs : EventArgs
	{
		public NetworkResultData data;

        public NetworkReceivedEventArgs(NetworkResult result, System.Collections.Generic.List<NetworkEvent> sentEvents)
		{
			// With no payload, data stays null, so handlers must null-check it before use.
			if(result.data == null)
				return;
			
			data = new NetworkResultData();

            // Read parses the bytes through a compact-protocol reader over an in-memory transport;
            // any exception from Read propagates out of the constructor.
            data.Read(new TCompactProtocol(new TMemoryBuffer(result.data)));
        }
	}

	public delegate void NetworkReceivedEventHandler (NetworkManager sender, NetworkReceivedEventArgs args);
	#endregion
}
