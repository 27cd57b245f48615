/*
 * Protobuf serializer for ushort: Read ignores the old value and returns ProtoReader.ReadUInt16.
 * Write casts the boxed value to ushort for ProtoWriter.WriteUInt16, so a value of another boxed
 * type throws.
 */
using System;

namespace ProtoBuf.Serializers
{
	internal class UInt16Serializer : IProtoSerializer
	{
		private static readonly Type expectedType = typeof(ushort);

		bool IProtoSerializer.RequiresOldValue
		{
			get { return false; }
		}

		bool IProtoSerializer.ReturnsValue
		{
			get { return true; }
		}

		public UInt16Serializer(ProtoBuf.Meta.TypeModel model)
		{
		}
		public virtual Type ExpectedType
		{
			get { return expectedType; }
		}

		public virtual object Read(object value, ProtoReader source)
		{
			return source.ReadUInt16();
		}

		public virtual void Write(object value, ProtoWriter dest)
		{
			ProtoWriter.WriteUInt16((ushort)value, dest);
		}
	}
}
