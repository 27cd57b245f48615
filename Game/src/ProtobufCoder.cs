using System;
using System.IO;
using ProtoBuf;

/// <summary>
/// Protobuf encoder and decoder of the reply classes ([ProtoContract]), over protobuf-net.
/// </summary>
public class ProtobufCoder
{
    public static object Decode(byte[] data, Type type)
    {
        using (MemoryStream stream = new MemoryStream(data, false))
        {
            return Serializer.NonGeneric.Deserialize(type, stream);
        }
    }

    public static byte[] Encode(object value)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            Serializer.NonGeneric.Serialize(stream, value);
            return stream.ToArray();
        }
    }
}
