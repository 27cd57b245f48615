/*
 * Serializes ulong values. Read returns ProtoReader.ReadUInt64 without using the old value. Write
 * unboxes with a direct cast, so a boxed value of any other type, even long, throws
 * InvalidCastException.
 */
using System;

namespace ProtoBuf.Serializers
{
	internal sealed class UInt64Serializer : IProtoSerializer
	{
		private static readonly Type expectedType = typeof(ulong);

		bool IProtoSerializer.RequiresOldValue
		{
			get { return false; }
		}

		bool IProtoSerializer.ReturnsValue
		{
			get { return true; }
		}

		public UInt64Serializer(ProtoBuf.Meta.TypeModel model)
		{
		}

		public Type ExpectedType
		{
			get { return expectedType; }
		}

		public object Read(object value, ProtoReader source)
		{
			return source.ReadUInt64();
		}
		public void Write(object value, ProtoWriter dest)
		{
			ProtoWriter.WriteUInt64((ulong)value, dest);
		}
	}
}
