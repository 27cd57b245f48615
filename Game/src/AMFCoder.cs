/*
 * Converts values to and from AMF3 bytes. Encode and Decode each build a fresh coder, so the
 * string, object and traits tables last for one message only. Encode walks the value recursively
 * through WriteValue, choosing the AMF3 form by runtime type. Strings are deduplicated through
 * mStringIndex, and byte arrays, dictionaries and lists through mObjectIndex. Decode reads a
 * marker byte, then ReadString, ReadArray or ReadObject fill mStrings, mObjects and mTraits in the
 * order values appear, so back-references resolve to the same indexes the writer gave. WriteU29
 * and ReadU29 encode the variable-length 29-bit integers that every length, count and reference
 * uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Network.AMF3;

/// <summary>
/// AMF3 encoder and decoder of the values requests and replies carry: null, booleans, integers,
/// numbers, strings, arrays, objects (as ASObject) and byte arrays, with the string, object and
/// traits reference tables of the format.
/// </summary>
public class AMFCoder
{
    // AMF3 integers are 29 bits, signed
    private const int INT_MAX = 0x0FFFFFFF;
    private const int INT_MIN = -0x10000000;

    private MemoryStream mStream;
    /// <summary>
    /// Decoder tables: each holds entries in first-seen order, and a reference's index points into
    /// them.
    /// </summary>
    private List<string> mStrings = new List<string>();
    private List<object> mObjects = new List<object>();
    private List<string[]> mTraits = new List<string[]>();
    private List<bool> mTraitsDynamic = new List<bool>();
    /// <summary>
    /// Encoder tables map a value to the index the decoder will give it; objects are keyed by
    /// identity, so two equal but separate lists are both written inline.
    /// </summary>
    private Dictionary<string, int> mStringIndex = new Dictionary<string, int>();
    private Dictionary<object, int> mObjectIndex = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

    private AMFCoder(MemoryStream stream)
    {
        mStream = stream;
    }

    public static byte[] Encode(object value)
    {
        AMFCoder coder = new AMFCoder(new MemoryStream());
        coder.WriteValue(value);
        return coder.mStream.ToArray();
    }

    public static object Decode(byte[] data)
    {
        AMFCoder coder = new AMFCoder(new MemoryStream(data, false));
        return coder.ReadValue();
    }

    #region Encode
    private void WriteValue(object value)
    {
        if (value == null)
        {
            mStream.WriteByte(AMF3TypeCode.Null);
        }
        else if (value is bool)
        {
            mStream.WriteByte((bool)value ? AMF3TypeCode.BooleanTrue : AMF3TypeCode.BooleanFalse);
        }
        else if (value is string)
        {
            mStream.WriteByte(AMF3TypeCode.String);
            WriteString((string)value);
        }
        else if (value is Enum || value is int || value is short || value is sbyte || value is byte || value is ushort
            || value is uint || value is long || value is ulong)
        {
            // Enums go through their underlying value. Example: 300 fits the 29-bit range and is
            // written as Integer, while 0x10000000 is above INT_MAX and is written as a Number.
            long number = Convert.ToInt64(value);
            if (number >= INT_MIN && number <= INT_MAX)
            {
                mStream.WriteByte(AMF3TypeCode.Integer);
                // The mask keeps the low 29 bits in two's complement, so -1 becomes 0x1FFFFFFF;
                // ReadValue sign-extends it back.
                WriteU29((int)number & 0x1FFFFFFF);
            }
            else
            {
                WriteNumber(number);
            }
        }
        else if (value is float || value is double)
        {
            WriteNumber(Convert.ToDouble(value));
        }
        else if (value is byte[])
        {
            mStream.WriteByte(AMF3TypeCode.ByteArray);
            // The marker is written even for a reference, since AMF3 puts the reference after the
            // marker.
            if (WriteReference(value)) return;
            byte[] bytes = (byte[])value;
            // Low bit 1 marks an inline value and 0 a reference (index << 1). A 5-byte array
            // writes 11.
            WriteU29((bytes.Length << 1) | 1);
            mStream.Write(bytes, 0, bytes.Length);
        }
        else if (value is IDictionary)
        {
            mStream.WriteByte(AMF3TypeCode.Object);
            if (WriteReference(value)) return;
            // inline traits of an anonymous dynamic object: no sealed members, class name ""
            WriteU29(0x0B);
            WriteString(string.Empty);
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                WriteString(entry.Key.ToString());
                WriteValue(entry.Value);
            }
            // An empty key ends the dynamic members.
            WriteString(string.Empty);
        }
        else if (value is IList)
        {
            mStream.WriteByte(AMF3TypeCode.Array);
            if (WriteReference(value)) return;
            IList list = (IList)value;
            WriteU29((list.Count << 1) | 1);
            // An empty key here means the array has no named part; only the dense items follow.
            WriteString(string.Empty);
            foreach (object item in list)
            {
                WriteValue(item);
            }
        }
        else
        {
            throw new NotSupportedException("AMF3 can't encode " + value.GetType().FullName);
        }
    }

    private void WriteNumber(double value)
    {
        mStream.WriteByte(AMF3TypeCode.Number);
        byte[] bytes = BitConverter.GetBytes(value);
        // AMF3 doubles are big-endian.
        if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
        mStream.Write(bytes, 0, bytes.Length);
    }

    private void WriteString(string value)
    {
        // The empty string is never added to the table; ReadString skips it too, so the indexes on
        // both sides stay aligned.
        if (value.Length == 0)
        {
            WriteU29(1);
            return;
        }
        int index;
        if (mStringIndex.TryGetValue(value, out index))
        {
            WriteU29(index << 1);
            return;
        }
        // The index is the count before insertion. For "a", "b", "a", the third string is written
        // as U29(0).
        mStringIndex[value] = mStringIndex.Count;
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        // The length is in UTF-8 bytes, not chars.
        WriteU29((bytes.Length << 1) | 1);
        mStream.Write(bytes, 0, bytes.Length);
    }

    // Writes a reference if the object was written before, else adds it to the table
    private bool WriteReference(object value)
    {
        int index;
        if (mObjectIndex.TryGetValue(value, out index))
        {
            WriteU29(index << 1);
            return true;
        }
        // The object is registered before its contents are written, so a nested occurrence of
        // itself becomes a back-reference. Decoding likewise registers arrays and objects before
        // reading their contents.
        mObjectIndex[value] = mObjectIndex.Count;
        return false;
    }

    private void WriteU29(int value)
    {
        value &= 0x1FFFFFFF;
        // The first three bytes carry 7 bits each, with 0x80 meaning more follow. Example: 300
        // gives 0x82 then 0x2C. The fourth byte carries 8 bits, for 7+7+7+8 = 29.
        if (value < 0x80)
        {
            mStream.WriteByte((byte)value);
        }
        else if (value < 0x4000)
        {
            mStream.WriteByte((byte)((value >> 7) | 0x80));
            mStream.WriteByte((byte)(value & 0x7F));
        }
        else if (value < 0x200000)
        {
            mStream.WriteByte((byte)((value >> 14) | 0x80));
            mStream.WriteByte((byte)(((value >> 7) & 0x7F) | 0x80));
            mStream.WriteByte((byte)(value & 0x7F));
        }
        else
        {
            mStream.WriteByte((byte)((value >> 22) | 0x80));
            mStream.WriteByte((byte)(((value >> 15) & 0x7F) | 0x80));
            mStream.WriteByte((byte)(((value >> 8) & 0x7F) | 0x80));
            mStream.WriteByte((byte)(value & 0xFF));
        }
    }
    #endregion

    #region Decode
    private object ReadValue()
    {
        // At the end of the stream ReadByte returns -1, which the case -1 below turns into an
        // exception.
        int marker = mStream.ReadByte();
        switch (marker)
        {
            case AMF3TypeCode.Undefined:
            case AMF3TypeCode.Null:
                return null;
            case AMF3TypeCode.BooleanFalse:
                return false;
            case AMF3TypeCode.BooleanTrue:
                return true;
            case AMF3TypeCode.Integer:
            {
                int value = ReadU29();
                // sign-extend the 29 bits
                return (value << 3) >> 3;
            }
            case AMF3TypeCode.Number:
            {
                byte[] bytes = ReadBytes(8);
                if (BitConverter.IsLittleEndian) Array.Reverse(bytes);
                return BitConverter.ToDouble(bytes, 0);
            }
            case AMF3TypeCode.String:
                return ReadString();
            case AMF3TypeCode.Array:
                return ReadArray();
            case AMF3TypeCode.Object:
                return ReadObject();
            case AMF3TypeCode.ByteArray:
            {
                int head = ReadU29();
                // Byte arrays share mObjects with arrays and objects, matching the single encoder
                // table.
                if ((head & 1) == 0) return mObjects[head >> 1];
                byte[] bytes = ReadBytes(head >> 1);
                mObjects.Add(bytes);
                return bytes;
            }
            case -1:
                throw new EndOfStreamException("AMF3 data ends before its value");
            default:
                throw new NotSupportedException("AMF3 type " + marker + " is not supported");
        }
    }

    private string ReadString()
    {
        int head = ReadU29();
        if ((head & 1) == 0) return mStrings[head >> 1];
        int length = head >> 1;
        if (length == 0) return string.Empty;
        string value = Encoding.UTF8.GetString(ReadBytes(length));
        mStrings.Add(value);
        return value;
    }

    private object ReadArray()
    {
        int head = ReadU29();
        if ((head & 1) == 0) return mObjects[head >> 1];
        int count = head >> 1;
        ASObject associative = null;
        object[] dense = new object[count];
        // The dense array holds its table slot before any element is read, so elements that refer
        // back to the array resolve.
        int index = mObjects.Count;
        mObjects.Add(dense);
        string key = ReadString();
        while (key.Length > 0)
        {
            if (associative == null)
            {
                associative = new ASObject();
                // Once a named key appears, the slot is switched to the ASObject, before any value
                // is read, so every later reference gets the combined object.
                mObjects[index] = associative;
            }
            associative[key] = ReadValue();
            key = ReadString();
        }
        for (int i = 0; i < count; i++)
        {
            dense[i] = ReadValue();
        }
        if (associative == null) return dense;
        // an array with named entries becomes one object holding both parts
        for (int i = 0; i < count; i++)
        {
            // Dense items go under "0", "1" and so on; they overwrite a named entry with the same
            // key. With count 2 and key "x", the result holds "x", "0" and "1".
            associative[i.ToString()] = dense[i];
        }
        return associative;
    }

    private object ReadObject()
    {
        int head = ReadU29();
        if ((head & 1) == 0) return mObjects[head >> 1];
        string[] traits;
        bool dynamic;
        // Bit 1 clear means the traits are a reference, with the index in the bits above bit 1.
        if ((head & 2) == 0)
        {
            traits = mTraits[head >> 2];
            dynamic = mTraitsDynamic[head >> 2];
        }
        else
        {
            if ((head & 4) != 0) throw new NotSupportedException("AMF3 externalizable objects are not supported");
            dynamic = (head & 8) != 0;
            int count = head >> 4;
            traits = new string[count];
            // The class name is read only to advance the stream and keep string indexes aligned;
            // its value is not used.
            ReadString(); // class name
            for (int i = 0; i < count; i++)
            {
                traits[i] = ReadString();
            }
            // Traits are appended in the order met, so later objects can refer to them by index.
            mTraits.Add(traits);
            mTraitsDynamic.Add(dynamic);
        }
        ASObject value = new ASObject();
        // The object is registered before its members are read, so a member referring back to it
        // resolves.
        mObjects.Add(value);
        for (int i = 0; i < traits.Length; i++)
        {
            value[traits[i]] = ReadValue();
        }
        if (dynamic)
        {
            string key = ReadString();
            while (key.Length > 0)
            {
                value[key] = ReadValue();
                key = ReadString();
            }
        }
        return value;
    }

    private int ReadU29()
    {
        int value = 0;
        for (int i = 0; i < 3; i++)
        {
            int b = ReadByte();
            if ((b & 0x80) == 0) return (value << 7) | b;
            value = (value << 7) | (b & 0x7F);
        }
        // The fourth byte contributes 8 bits, so the result stays within 0 to 0x1FFFFFFF.
        return (value << 8) | ReadByte();
    }

    private int ReadByte()
    {
        int b = mStream.ReadByte();
        if (b < 0) throw new EndOfStreamException("AMF3 data ends inside a value");
        return b;
    }

    private byte[] ReadBytes(int count)
    {
        byte[] bytes = new byte[count];
        int read = 0;
        while (read < count)
        {
            // Stream.Read may return fewer bytes than asked, so the loop repeats until count is
            // reached.
            int n = mStream.Read(bytes, read, count - read);
            if (n <= 0) throw new EndOfStreamException("AMF3 data ends inside a value");
            read += n;
        }
        return bytes;
    }
    #endregion
}
