using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Nortetec.Decoders;
using Nortetec.Util;
using Xunit;

public class InflaterTests
{
    static byte[] Zlib(byte[] data, CompressionLevel level)
    {
        var raw = new MemoryStream();
        using (var deflate = new DeflateStream(raw, level)) deflate.Write(data, 0, data.Length);
        uint a = 1, b = 0;
        foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
        uint adler = (b << 16) | a;
        return new byte[] { 0x78, 0x9c }.Concat(raw.ToArray())
            .Concat(new[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }).ToArray();
    }

    static byte[] Inflate(byte[] stream, int piece, int outLength)
    {
        var inflater = new ok_inflater(false);
        var output = new buffer_t((uint)outLength);
        int done = 0, offset = 0;
        while (done < outLength)
        {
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

    [Theory]
    [InlineData(CompressionLevel.NoCompression)]
    [InlineData(CompressionLevel.Optimal)]
    public void InflatesZlibStreamsFedInPieces(CompressionLevel level)
    {
        var rnd = new Random(3);
        byte[] data = Enumerable.Range(0, 70000).Select(i => (byte)(i % 251 < 120 ? i % 7 : rnd.Next(256))).ToArray();
        Assert.Equal(data, Inflate(Zlib(data, level), 1000, data.Length));
    }
}
