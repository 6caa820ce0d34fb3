// Stand-in for the old synchronous Thrift runtime API (TBase, Read*/Write*, TMemoryBuffer, TJSONProtocol,
// TProtocolUtil.Skip), handing every call on to the served ApacheThrift package.
using System.Threading;
using System.Threading.Tasks;
using Thrift.Protocol.Entities;
using Thrift.Transport.Client;

namespace Thrift
{
	public interface TBase
	{
		void Read(Protocol.TProtocol iprot);
		void Write(Protocol.TProtocol oprot);
	}
}

namespace Thrift.Transport
{
	public class TMemoryBuffer : TMemoryBufferTransport
	{
		/// <summary>
		/// Unlike the old runtime's memory buffer, which took no configuration, each buffer here is
		/// built with a default TConfiguration.
		/// </summary>
		public TMemoryBuffer() : base(new TConfiguration(), 0) { }
		public TMemoryBuffer(byte[] buf) : base(buf, new TConfiguration()) { }
	}
}

namespace Thrift.Protocol
{
	public class TJSONProtocol : TJsonProtocol
	{
		public TJSONProtocol(Transport.TTransport trans) : base(trans) { }
	}

	public static class TProtocolUtil
	{
		public static void Skip(TProtocol prot, TType type) => Utilities.TProtocolUtil.SkipAsync(prot, type, CancellationToken.None).GetAwaiter().GetResult();
	}

	public static class TProtocolSync
	{
		static readonly CancellationToken none = CancellationToken.None;

		// GetResult, not Wait, so that the protocol's own exceptions reach the caller unwrapped.
		static void Run(Task task) => task.GetAwaiter().GetResult();
		static T Run<T>(ValueTask<T> task) => task.AsTask().GetAwaiter().GetResult();

		public static TStruct ReadStructBegin(this TProtocol p) => Run(p.ReadStructBeginAsync(none));
		public static void ReadStructEnd(this TProtocol p) => Run(p.ReadStructEndAsync(none));
		public static TField ReadFieldBegin(this TProtocol p) => Run(p.ReadFieldBeginAsync(none));
		public static void ReadFieldEnd(this TProtocol p) => Run(p.ReadFieldEndAsync(none));
		public static TList ReadListBegin(this TProtocol p) => Run(p.ReadListBeginAsync(none));
		public static void ReadListEnd(this TProtocol p) => Run(p.ReadListEndAsync(none));
		public static TMap ReadMapBegin(this TProtocol p) => Run(p.ReadMapBeginAsync(none));
		public static void ReadMapEnd(this TProtocol p) => Run(p.ReadMapEndAsync(none));
		public static bool ReadBool(this TProtocol p) => Run(p.ReadBoolAsync(none));
		public static short ReadI16(this TProtocol p) => Run(p.ReadI16Async(none));
		public static int ReadI32(this TProtocol p) => Run(p.ReadI32Async(none));
		public static long ReadI64(this TProtocol p) => Run(p.ReadI64Async(none));
		public static double ReadDouble(this TProtocol p) => Run(p.ReadDoubleAsync(none));
		public static string ReadString(this TProtocol p) => Run(p.ReadStringAsync(none));

		public static void WriteStructBegin(this TProtocol p, TStruct s) => Run(p.WriteStructBeginAsync(s, none));
		public static void WriteStructEnd(this TProtocol p) => Run(p.WriteStructEndAsync(none));
		public static void WriteFieldBegin(this TProtocol p, TField f) => Run(p.WriteFieldBeginAsync(f, none));
		public static void WriteFieldEnd(this TProtocol p) => Run(p.WriteFieldEndAsync(none));
		public static void WriteFieldStop(this TProtocol p) => Run(p.WriteFieldStopAsync(none));
		public static void WriteListBegin(this TProtocol p, TList l) => Run(p.WriteListBeginAsync(l, none));
		public static void WriteListEnd(this TProtocol p) => Run(p.WriteListEndAsync(none));
		public static void WriteMapBegin(this TProtocol p, TMap m) => Run(p.WriteMapBeginAsync(m, none));
		public static void WriteMapEnd(this TProtocol p) => Run(p.WriteMapEndAsync(none));
		public static void WriteBool(this TProtocol p, bool b) => Run(p.WriteBoolAsync(b, none));
		public static void WriteI16(this TProtocol p, short i) => Run(p.WriteI16Async(i, none));
		public static void WriteI32(this TProtocol p, int i) => Run(p.WriteI32Async(i, none));
		public static void WriteI64(this TProtocol p, long i) => Run(p.WriteI64Async(i, none));
		public static void WriteDouble(this TProtocol p, double d) => Run(p.WriteDoubleAsync(d, none));
		public static void WriteString(this TProtocol p, string s) => Run(p.WriteStringAsync(s, none));
	}
}
