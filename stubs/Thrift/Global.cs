// Stand-in for the old Thrift runtime: TBase as the generated files see it when they import both Thrift and
// Thrift.Protocol at file level, where the served package's own Thrift.Protocol.TBase would make the name ambiguous.
public interface TBase : Thrift.TBase { }
