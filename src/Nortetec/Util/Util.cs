/*
 * Small helpers for logging, byte-array copy, compare and fill, and pixel conversion into 4-byte
 * destination pixels in a chosen channel order. Every converter walks the destination range in
 * steps of four bytes, writing one pixel per step and advancing the source by that format's pixel
 * size, so the destination range sets the pixel count: a 16-byte range writes 4 pixels. Bit
 * reversal serves the Huffman table, and paeth_predictor implements the PNG Paeth predictor.
 */
using UnityEngine;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Nortetec.Util
{
    class Logger
    {
        
        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so frame 1 is the caller, whose
        /// method name is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PRETTY_FUNCTION()
        {
            StackTrace st = new StackTrace();
            StackFrame sf = st.GetFrame(1);

            return sf.GetMethod().Name;
        }

        public static void printf(string s)
        {
            UnityEngine.Debug.Log(s);
        }
    }

    class MemUtil
    {
        public static void memcpy(buffer_t dst, buffer_t orig, int len)
        {
            // Copies at most the smaller of the two buffer sizes, so an oversized len is clipped
            // instead of running past either buffer.
            int clen = Mathf.Min(len, dst.size, orig.size);
            for (int i = 0; i < clen; i++)
                dst[i] = orig[i];
        }

        /// <summary>
        /// Returns 0 when the first len bytes match and -1 at the first difference; it never
        /// returns a positive value, so only equality can be tested.
        /// </summary>
        public static int memcmp(byte[] a1, byte[] a2, int len)
        {
            for (int i = 0; i < len; i++)
                if (a1[i] != a2[i])
                    return -1;
            return 0;
        }

        public static void memset(buffer_t a1, byte value, uint len)
        {
            for (int i = 0; i < len; i++)
                a1[i] = value;
        }

        /// <summary>
        /// Writes len copies of value starting at offset with no clipping, so offset + len must fit
        /// in the array.
        /// </summary>
        public static void memset<T>(T[] a1, int offset, T value, uint len)
        {
            for (int i = 0; i < len; i++)
                a1[i + offset] = value;
        }

        public static void memset(ushort[] a1, ushort value, uint len)
        {
            memset<ushort>(a1, 0, value, len);
        }

        public static int Sizeof(byte[] array)
        {
            return array.Length;
        }
    }

    class ColorConv
    {
        /// <summary>
        /// Each s_ field is a component index in the source pixel and each d_ field a byte index in
        /// the 4-byte destination; the defaults read R, G, B, A from indices 0 to 3 and write them
        /// in A, R, G, B order.
        /// </summary>
        public int s_r = 0;
        public int d_a = 0;
        public int s_g = 1;
        public int s_b = 2;
        public int s_a = 3;
        public int d_r = 1;
        public int d_g = 2;
        public int d_b = 3;
        public uint src_bytes_per_pixel = 1;
        public uint bit_depth = 8;

        public void Conv(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                // The byte offset is the component index times bytes per component, e.g. with
                // bit_depth 16 the green index 1 reads at offset 2.
                dst[d_r] = buffer_t.readPixel(bit_depth, src, s_r * (int)bit_depth / 8);
                dst[d_g] = buffer_t.readPixel(bit_depth, src, s_g * (int)bit_depth / 8);
                dst[d_b] = buffer_t.readPixel(bit_depth, src, s_b * (int)bit_depth / 8);
                // A negative s_a means the source has no alpha, so the pixel is written fully
                // opaque.
                dst[d_a] = s_a < 0 ? (byte)0xff : buffer_t.readPixel(bit_depth, src, s_a * (int)bit_depth / 8);

                src.Add(src_bytes_per_pixel);
                dst.Add(4);
            }
        }
    }

    class BitUtil
    {
        public static void Gray8ToARGB(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            UnityEngine.Debug.Log("Gray8ToARGB");
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                byte gray = src[0];

                dst[0] = (byte)(0xFF);
                dst[1] = (byte)(gray);
                dst[2] = (byte)(gray);
                dst[3] = (byte)(gray);

                src.Add(1);
                dst.Add(4);
            }
        }

        public static void Gray8ToRGBA(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);
            
            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                byte gray = src[0];

                dst[0] = (byte)(gray);
                dst[1] = (byte)(gray);
                dst[2] = (byte)(gray);
                dst[3] = (byte)(0xFF);

                src.Add(1);
                dst.Add(4);
            }
        }

        public static void GrayA8ToRGBA(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                byte gray = src[0];

                dst[0] = (byte)(gray);
                dst[1] = (byte)(gray);
                dst[2] = (byte)(gray);
                dst[3] = (byte)(src[1]);

                src.Add(2);
                dst.Add(4);
            }
        }

        /// <summary>
        /// Alpha comes from the second source byte and goes first in the destination, ahead of the
        /// three gray copies.
        /// </summary>
        public static void GrayA8ToARGB(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                byte gray = src[0];

                dst[0] = (byte)(src[1]);
                dst[1] = (byte)(gray);
                dst[2] = (byte)(gray);
                dst[3] = (byte)(gray);

                src.Add(2);
                dst.Add(4);
            }
        }

        public static void RGB8ToRGBA(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            // A 16-byte destination range reads 12 source bytes here, since each pixel consumes 3.
            for (int i = 0; i < size; i += 4)
            {
                dst[0] = (byte)(src[0]);
                dst[1] = (byte)(src[1]);
                dst[2] = (byte)(src[2]);
                dst[3] = (byte)(0xFF);

                src.Add(3);
                dst.Add(4);
            }
        }

        public static void RGB8ToBGRA(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                dst[0] = (byte)(src[2]);
                dst[1] = (byte)(src[1]);
                dst[2] = (byte)(src[0]);
                dst[3] = (byte)(0xFF);

                src.Add(3);
                dst.Add(4);
            }
        }

        public static void RGB8ToARGB(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                dst[0] = (byte)(0xFF);
                dst[1] = (byte)(src[0]);
                dst[2] = (byte)(src[1]);
                dst[3] = (byte)(src[2]);

                src.Add(3);
                dst.Add(4);
            }
        }

        public static void RGB8ToABGR(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                dst[0] = (byte)(0xFF);
                dst[1] = (byte)(src[2]);
                dst[2] = (byte)(src[1]);
                dst[3] = (byte)(src[0]);

                src.Add(3);
                dst.Add(4);
            }
        }

        public static void RGBA8ToARGB(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);

            int size = (int)(dst_end - dst);
            for (int i = 0; i < size; i += 4)
            {
                dst[0] = (byte)(src[3]);
                dst[1] = (byte)(src[0]);
                dst[2] = (byte)(src[1]);
                dst[3] = (byte)(src[2]);

                src.Add(4);
                dst.Add(4);
            }
        }

        public static void RGBA8ToRGBA(buffer_t src, buffer_t dst_start, buffer_t dst_end)
        {
            buffer_t dst = new buffer_t(dst_start);
            int size = (int)(dst_end - dst);
            // Source and destination share one layout, so the bytes are copied in a single pass,
            // clipped by memcpy to the smaller buffer.
            MemUtil.memcpy(dst_start, src, size);
        }

        /// <summary>
        /// Returns the low num_bits bits of value in reverse order, e.g. reverse_bits(6, 3) turns
        /// 110 into 011 = 3; a num_bits of 1 or less returns only the lowest bit.
        /// </summary>
        public static uint reverse_bits(uint value, int num_bits)
        {
            uint ret = value & 1;
            for (int i = num_bits - 1; i > 0; --i)
            {
                value >>= 1;
                ret <<= 1;
                ret |= value & 1;
            }
            return ret;
        }

        /// <summary>
        /// Picks whichever of a (left), b (above) and c (upper left) is closest to a + b - c,
        /// preferring a and then b on ties; for a = 10, b = 20, c = 15, p is 15 and c wins with
        /// distance 0.
        /// </summary>
        public static int paeth_predictor(int a, int b, int c)
        {
            int p = a + b - c;
            int pa = Mathf.Abs(p - a);
            int pb = Mathf.Abs(p - b);
            int pc = Mathf.Abs(p - c);
            if (pa <= pb && pa <= pc)
                return a;
            else if (pb <= pc)
                return b;
            return c;
        }
    }
    class GDebug
    {
    }
}
