/*
 * Reads and writes uint protobuf values. No old value is needed and a value is returned, so Read
 * just returns ProtoReader.ReadUInt32. Write unboxes to uint before ProtoWriter.WriteUInt32.
 */
using System;

namespace ProtoBuf.Serializers
{
	internal sealed class UInt32Serializer : IProtoSerializer
	{
		private static readonly Type expectedType = typeof(uint);

		bool IProtoSerializer.RequiresOldValue
		{
			get { return false; }
		}

		bool IProtoSerializer.ReturnsValue
		{
			get { return true; }
		}

		public UInt32Serializer(ProtoBuf.Meta.TypeModel model)
		{
		}

		public Type ExpectedType
		{
			get { return expectedType; }
		}

		public object Read(object value, ProtoReader source)
		{
			return source.ReadUInt32();
		}
		public void Write(object value, ProtoWriter dest)
		{
			ProtoWriter.WriteUInt32((uint)value, dest);
		}
	}
}
