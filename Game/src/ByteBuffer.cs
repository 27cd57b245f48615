using System;

/// <summary>
/// Fixed-size byte buffer with one cursor, big-endian as the socket frames are.
/// Data holds the bytes [0, Length); Position is where the next read or write happens.
/// </summary>
public class ByteBuffer
{
    private byte[] mData;
    private int mPosition;
    private int mLength;

    public ByteBuffer(int capacity)
    {
        mData = new byte[capacity];
    }

    public byte[] Data
    {
        get { return mData; }
    }

    public int Length
    {
        get { return mLength; }
    }

    public int Position
    {
        get { return mPosition; }
        set { mPosition = value; }
    }

    /// <summary>
    /// Bytes left to read, from Position to Length.
    /// </summary>
    public int BytesAvailable
    {
        get { return mLength - mPosition; }
    }

    /// <summary>
    /// Room left to write after Length.
    /// </summary>
    public int BytesRemaining
    {
        get { return mData.Length - mLength; }
    }

    public void Clear()
    {
        mPosition = 0;
        mLength = 0;
    }

    /// <summary>
    /// Moves the unread bytes to the front, so the room after them is as large as it can be.
    /// </summary>
    public void Compact()
    {
        int available = BytesAvailable;
        Buffer.BlockCopy(mData, mPosition, mData, 0, available);
        mPosition = 0;
        mLength = available;
    }

    public void Write(byte value)
    {
        Reserve(1);
        mData[mPosition++] = value;
        Grow();
    }

    public void Write(int value)
    {
        Reserve(4);
        mData[mPosition++] = (byte)(value >> 24);
        mData[mPosition++] = (byte)(value >> 16);
        mData[mPosition++] = (byte)(value >> 8);
        mData[mPosition++] = (byte)value;
        Grow();
    }

    public void Write(long value)
    {
        Write((int)(value >> 32));
        Write((int)value);
    }

    public void Write(byte[] bytes)
    {
        Write(bytes, bytes.Length, 0);
    }

    /// <summary>
    /// Writes the first length bytes of bytes at offset bytes past Position; Position moves past them.
    /// </summary>
    public void Write(byte[] bytes, int length, int offset)
    {
        mPosition += offset;
        Reserve(length);
        Buffer.BlockCopy(bytes, 0, mData, mPosition, length);
        mPosition += length;
        Grow();
    }

    public void Read(out byte value)
    {
        Check(1);
        value = mData[mPosition++];
    }

    public void Read(out int value)
    {
        Check(4);
        value = (mData[mPosition] << 24) | (mData[mPosition + 1] << 16) | (mData[mPosition + 2] << 8) | mData[mPosition + 3];
        mPosition += 4;
    }

    public void Read(out long value)
    {
        int high, low;
        Read(out high);
        Read(out low);
        value = ((long)high << 32) | (uint)low;
    }

    public void Read(out byte[] bytes, int length)
    {
        Check(length);
        bytes = new byte[length];
        Buffer.BlockCopy(mData, mPosition, bytes, 0, length);
        mPosition += length;
    }

    private void Reserve(int count)
    {
        if (mPosition < 0 || mPosition + count > mData.Length)
        {
            throw new IndexOutOfRangeException("ByteBuffer full: " + (mPosition + count) + " > " + mData.Length);
        }
    }

    private void Grow()
    {
        if (mPosition > mLength)
        {
            mLength = mPosition;
        }
    }

    private void Check(int count)
    {
        if (count < 0 || mPosition < 0 || mPosition + count > mLength)
        {
            throw new IndexOutOfRangeException("ByteBuffer: read of " + count + " at " + mPosition + " past " + mLength);
        }
    }
}
