/*
 * Checks the streaming inflater against zlib streams from PngWriter. The compressed input is fed
 * in fixed-size pieces and the output is drained in small slices, so both input and output
 * boundaries fall mid-stream.
 */
using System;
using System.IO.Compression;
using System.Linq;
using Nortetec.Decoders;
using Nortetec.Util;
using Xunit;

public class InflaterTests
{
    static byte[] Inflate(byte[] stream, int piece, int outLength)
    {
        var inflater = new ok_inflater(false);
        var output = new buffer_t((uint)outLength);
        int done = 0, offset = 0;
        while (done < outLength)
        {
            // Input is handed over only when the inflater asks for it. If the stream runs out
            // first, the loop stops and the shorter output fails the comparison.
            if (ok_inflater.ok_inflater_needs_input(inflater))
            {
                int n = Math.Min(piece, stream.Length - offset);
                if (n == 0) break;
                var input = new buffer_t((uint)n);
                Array.Copy(stream, offset, input.buffer, 0, n);
                offset += n;
                ok_inflater.ok_inflater_set_input(inflater, input, (uint)n);
            }
            int got = inflater.ok_inflater_inflate(output + (uint)done, (uint)Math.Min(100, outLength - done));
            Assert.True(got >= 0);
            done += got;
        }
        return output.buffer.Take(done).ToArray();
    }

    /// <summary>More output than the 64 KiB ring buffer holds, fed a kilobyte at a time.</summary>
    [Theory]
    [InlineData(CompressionLevel.NoCompression)]
    [InlineData(CompressionLevel.Optimal)]
    public void InflatesZlibStreamsFedInPieces(CompressionLevel level)
    {
        var rnd = new Random(3);
        // Runs of i % 7 repeat, and the rest is seeded random. With NoCompression, the 70000 bytes
        // become stored blocks of 65535 and 4465.
        byte[] data = Enumerable.Range(0, 70000).Select(i => (byte)(i % 251 < 120 ? i % 7 : rnd.Next(256))).ToArray();
        Assert.Equal(data, Inflate(PngWriter.Zlib(data, level), 1000, data.Length));
    }
}
