/*
 * Wraps a byte array with an offset so that indexing, size and arithmetic are all relative to the
 * current position. The copy constructor and + make new cursors over the same array, while ++
 * moves the existing instance. Comparison and subtraction only work on cursors over one array;
 * otherwise they log an error and return false or 0.
 */
using Legacy.Nortetec.Decoders;
using UnityEngine;

namespace Legacy.Nortetec.Decoders
{
internal class buffer_t
{
    public buffer_t(uint len)
    {
        buffer = new byte[len];
    }

    public buffer_t(byte[] data)
    {
        buffer = data;
    }

    /// <summary>
    /// Shares the array instead of copying it, so writes through either cursor are seen by both.
    /// </summary>
    public buffer_t(buffer_t data)
    {
        buffer = data.buffer;
        bufferIndex = data.bufferIndex;
    }

    public byte[] buffer;
    public int bufferIndex;

    public int size
    {
        // A length of 10 at index 4 gives 6; this goes negative once the index passes the end.
        get { return buffer.Length - bufferIndex; }
    }

    public byte this[int i]
    {
        get
        {
            return buffer[i + bufferIndex];
        }
        set
        {
            buffer[i + bufferIndex] = value;
        }
    }

    public static buffer_t operator +(buffer_t b, uint len)
    {
        var ret = new buffer_t(b);
        // An int plus a uint is computed as a long and then cut to int, so index 0 plus
        // uint.MaxValue gives -1 and throws.
        ret.bufferIndex = (int)(b.bufferIndex + len);
        if (ret.bufferIndex < 0)
            throw new UnityException();
        return ret;
    }

    public static buffer_t operator ++(buffer_t b)
    {
        // Because this returns the same instance, postfix and prefix forms both leave every alias
        // advanced.
        b.bufferIndex++;
        return b;
    }

    public static bool operator <(buffer_t b1, buffer_t b2)
    {
        if (b1.buffer != b2.buffer)
        {
            Debug.LogError("Cant compare different buffers");
            return false;
        }
        return b1.bufferIndex < b2.bufferIndex;
    }

    public static bool operator >(buffer_t b1, buffer_t b2)
    {
        if (b1.buffer != b2.buffer)
        {
            Debug.LogError("Cant compare different buffers");
            return false;
        }
        return b1.bufferIndex > b2.bufferIndex;
    }

    public static bool operator ==(buffer_t b1, buffer_t b2)
    {
        if (ReferenceEquals(b1, null) && ReferenceEquals(b2, null))
            return true;
        if (ReferenceEquals(b1, null) || ReferenceEquals(b2, null))
            return false;
        // Equal means the same array instance at the same offset, not equal contents.
        return b1.buffer == b2.buffer && b1.bufferIndex == b2.bufferIndex;
    }

    public static bool operator !=(buffer_t b1, buffer_t b2)
    {
        return !(b1 == b2);
    }

    public static int operator -(buffer_t b, buffer_t b2)
    {
        if (b.buffer != b2.buffer)
        {
            Debug.LogError("Cant calculate diff with different buffers");
            return 0;
        }
        return b.bufferIndex - b2.bufferIndex;
    }
}
}
