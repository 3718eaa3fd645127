/*
 * Builds PNG files byte by byte with PngWriter, so every expected pixel is known, then checks the
 * components that show them and the decoder beneath. PngWriter filters the rows and wraps them in
 * a zlib stream of stored or deflated blocks. It frames that as IHDR, any extra chunks, one or
 * more IDAT chunks and IEND, each with its length and CRC. PngTests drive the image components,
 * the coroutine executor and the texture pool through frames. PngDecoderTests call the decoder
 * directly on a worker thread and compare its bytes with the pixels the files were built from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Nortetec;
using Nortetec.Decoders;
using UnityEngine;
using Xunit;

/// <summary>
/// PNG files made here, so their pixels are known: a writer with every row filter, Adam7 and
/// split IDAT chunks.
/// </summary>
public static class PngWriter
{
    static uint Crc(byte[] data)
    {
        // Bitwise CRC-32 over chunk type and data, computed with no table. The mask
        // (uint)-(int)(crc & 1) is all ones when the low bit is set and zero otherwise.
        uint crc = 0xffffffff;
        foreach (byte b in data)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
        }
        return ~crc;
    }

    static byte[] BE(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

    public static byte[] Chunk(string type, byte[] data)
    {
        byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        // The length counts only the data, while the CRC covers type and data.
        return BE((uint)data.Length).Concat(typed).Concat(BE(Crc(typed))).ToArray();
    }

    /// <summary>NoCompression writes stored blocks here (the runtime's deflater may not).</summary>
    public static byte[] Zlib(byte[] data, CompressionLevel level)
    {
        var raw = new MemoryStream();
        if (level == CompressionLevel.NoCompression)
            for (int i = 0; i < data.Length; i += 65535)
            {
                int n = Math.Min(65535, data.Length - i);
                // Stored block header: the first byte carries the final flag, set only on the last
                // block, with block type 0. LEN follows, then its one's complement, both
                // little-endian. At most 65535 bytes fit in a block, so 70000 bytes need two.
                raw.Write(new[] { (byte)(i + n == data.Length ? 1 : 0), (byte)n, (byte)(n >> 8), (byte)~n, (byte)(~n >> 8) }, 0, 5);
                raw.Write(data, i, n);
            }
        else
            using (var deflate = new DeflateStream(raw, level)) deflate.Write(data, 0, data.Length);
        // Adler-32 over the uncompressed bytes, appended big-endian as the zlib trailer after the
        // two-byte header.
        uint a = 1, b = 0;
        foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
        return new byte[] { 0x78, 0x9c }.Concat(raw.ToArray()).Concat(BE((b << 16) | a)).ToArray();
    }

    /// <summary>Each row is filtered with filter (row index % 5): none, sub, up, average, Paeth.</summary>
    public static byte[] Filter(byte[][] rows, int bpp)
    {
        var output = new List<byte>();
        // The row before the first is taken as all zeros. Each call starts over, so an Adam7 pass
        // filtered on its own gets its own zero row.
        byte[] prev = new byte[rows.Length > 0 ? rows[0].Length : 0];
        for (int r = 0; r < rows.Length; r++)
        {
            byte[] row = rows[r];
            int filter = r % 5;
            output.Add((byte)filter);
            for (int i = 0; i < row.Length; i++)
            {
                // Neighbours left of the first pixel (i < bpp) count as 0.
                int left = i >= bpp ? row[i - bpp] : 0, up = prev[i], upLeft = i >= bpp ? prev[i - bpp] : 0;
                int p = left + up - upLeft, pa = Math.Abs(p - left), pb = Math.Abs(p - up), pc = Math.Abs(p - upLeft);
                // Paeth picks the neighbour nearest to left + up - upLeft, with ties going to
                // left, then up.
                int paeth = pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft;
                int[] predictor = { 0, left, up, (left + up) / 2, paeth };
                // The byte cast wraps the difference mod 256, and decoding adds the predictor back
                // mod 256.
                output.Add((byte)(row[i] - predictor[filter]));
            }
            prev = row;
        }
        return output.ToArray();
    }

    public static byte[] Png(int width, int height, byte colorType, byte depth, byte[] filtered, byte interlace = 0,
        CompressionLevel level = CompressionLevel.Optimal, int idatPieces = 1, params byte[][] chunksBeforeData)
    {
        byte[] header = BE((uint)width).Concat(BE((uint)height)).Concat(new byte[] { depth, colorType, 0, 0, interlace }).ToArray();
        var file = new List<byte>(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        file.AddRange(Chunk("IHDR", header));
        // Extra chunks such as PLTE and tRNS go between IHDR and the first IDAT.
        foreach (byte[] chunk in chunksBeforeData) file.AddRange(chunk);
        byte[] data = Zlib(filtered, level);
        // Ceiling division: 100 bytes over 7 pieces gives pieces of 15, six full and one of 10.
        // Fewer chunks than idatPieces can result when nothing is left for the last piece.
        int piece = (data.Length + idatPieces - 1) / idatPieces;
        for (int i = 0; i < data.Length; i += piece) file.AddRange(Chunk("IDAT", data.Skip(i).Take(piece).ToArray()));
        file.AddRange(Chunk("IEND", new byte[0]));
        return file.ToArray();
    }

    /// <summary>An 8-bit RGBA image whose pixel (x, y), y from the top, is (x*40, y*50, x+y, 255 - x*10).</summary>
    public static byte[] Pixel(int x, int y) { return new[] { (byte)(x * 40), (byte)(y * 50), (byte)(x + y), (byte)(255 - x * 10) }; }

    public static byte[][] Rows(int width, int height, Func<int, int, byte[]> sample)
    {
        // Row y is the bytes of x = 0..width-1 concatenated, with sample returning every byte of
        // one pixel.
        return Enumerable.Range(0, height).Select(y => Enumerable.Range(0, width).SelectMany(x => sample(x, y)).ToArray()).ToArray();
    }

    public static byte[] RgbaPng(int width, int height)
    {
        return Png(width, height, 6, 8, Filter(Rows(width, height, Pixel), 4));
    }
}

public class PngTests : EngineTest
{
    static void FramesUntil(Func<bool> done)
    {
        // Up to 400 frames of 0.3 s, sleeping 5 ms each so the background decode can finish; fails
        // if it never does.
        for (int i = 0; i < 400 && !done(); i++)
        {
            EngineHost.Frame(0.3f);
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    static void AssertTexel(Texture2D texture, int x, int y, byte[] rgba)
    {
        Color32 c = texture.GetPixel(x, y);
        Assert.Equal(rgba, new[] { c.r, c.g, c.b, c.a });
    }

    [Fact]
    public void PngImageDecodesAPaletteInTheBackgroundIntoAPooledTexture()
    {
        // Entry i of the palette is (200 - 50i, 10 + 20i, 30 + i, 60i), pixel (x, y) takes entry (x + y) % 4.
        byte[] plte = PngWriter.Chunk("PLTE", new byte[] { 200, 10, 30, 150, 30, 31, 100, 50, 32, 50, 70, 33 });
        byte[] trns = PngWriter.Chunk("tRNS", new byte[] { 0, 60, 120, 180 });
        Func<int, int, byte[]> pixel = (x, y) => { int i = (x + y) % 4; return new[] { (byte)(200 - 50 * i), (byte)(10 + 20 * i), (byte)(30 + i), (byte)(60 * i) }; };
        byte[][] indices = PngWriter.Rows(5, 3, (x, y) => new[] { (byte)((x + y) % 4) });
        var go = new GameObject("Background");
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        PngImage png = go.AddComponent<PngImage>();
        // Colour type 3, depth 8, filtered at one byte a pixel, with the PLTE and tRNS chunks
        // ahead of the data.
        png.data = new TextAsset("bg1", PngWriter.Png(5, 3, 3, 8, PngWriter.Filter(indices, 1), 0, CompressionLevel.Optimal, 1, plte, trns));
        FramesUntil(() => renderer.sprite != null);
        Texture2D texture = renderer.sprite.texture;
        Assert.Equal(new Rect(0, 0, 5, 3), renderer.sprite.rect);
        // The texture is bottom-up: image row 0 is texel row 2 of 3. So (0, 2) holds pixel (0, 0)
        // and (4, 0) holds pixel (4, 2).
        AssertTexel(texture, 0, 2, pixel(0, 0));
        AssertTexel(texture, 4, 0, pixel(4, 2));
        AssertTexel(texture, 3, 1, pixel(3, 1));
        UnityEngine.Object.Destroy(go);
        EngineHost.Frame();
        // After the image is destroyed, the pool hands out a new 2048-pixel texture rather than
        // this one.
        Texture2D next = Image.texturePool.getTexture("bg1", 2048, 2048);
        Assert.NotSame(texture, next);
        Assert.Equal(2048, next.width);
    }

    [Fact]
    public void LegacyPngImageShowsTheSpriteAtOnce()
    {
        var go = new GameObject("Legacy");
        SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
        go.AddComponent<LegacyPngImage>().data = new TextAsset("legacy", PngWriter.RgbaPng(4, 2));
        EngineHost.Frame();
        // Two rows, flipped: texel row 1 is image row 0.
        AssertTexel(renderer.sprite.texture, 3, 1, PngWriter.Pixel(3, 0));
        AssertTexel(renderer.sprite.texture, 1, 0, PngWriter.Pixel(1, 1));
    }

    [Fact]
    public void RawImageReadsItsHeaderAndPixels()
    {
        // Header bytes 2, 0, 1, 0 give a width of 2, followed by two RGBA pixels from row 0.
        byte[] raw = new byte[] { 2, 0, 1, 0 }.Concat(PngWriter.Pixel(0, 0)).Concat(PngWriter.Pixel(1, 0)).ToArray();
        var go = new GameObject("Raw");
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<RawImage>().data = new TextAsset("raw", raw);
        EngineHost.Frame();
        Sprite sprite = go.GetComponent<SpriteRenderer>().sprite;
        Assert.Equal(2, sprite.texture.width);
        AssertTexel(sprite.texture, 1, 0, PngWriter.Pixel(1, 0));

        var image = new Image(64, 32) { data = Enumerable.Range(0, 64 * 32 * 4).Select(i => (byte)i).ToArray() };
        sprite = image.GetSpriteFromImageData(new Vector2(0.5f, 0.5f), go.GetComponent<RawImage>());
        // Texel (63, 0), in the bottom row, holds the last four data bytes, which are the image's
        // last pixel.
        EngineHost.Frames(30);
        AssertTexel(sprite.texture, 63, 0, image.data.Skip(image.data.Length - 4).ToArray());
    }

    static IEnumerator Task(List<string> log, string name)
    {
        log.Add(name + " start");
        // Each task spans frames, so "b start" coming after "a end" shows the second waits for the
        // first to finish.
        yield return new WaitForEndOfFrame();
        yield return null;
        log.Add(name + " end");
    }

    [Fact]
    public void ExecutorRunsQueuedCoroutinesOneAfterAnother()
    {
        var log = new List<string>();
        Executor.get().EnqueueCoroutine(Task(log, "a"));
        Executor.get().EnqueueCoroutine(Task(log, "b"));
        EngineHost.Frames(6);
        Assert.Equal(new[] { "a start", "a end", "b start", "b end" }, log.ToArray());
    }

    [Fact]
    public void TexturePoolReusesTexturesOfItsSize()
    {
        var pool = new TexturePool(1, 8, 8);
        Texture2D first = pool.getTexture("a", 8, 8);
        Assert.NotSame(first, pool.getTexture("b", 8, 8));
        // Recycling under a key lets that key take the same texture back, and a different size
        // gives a texture of that size.
        pool.Recycle(first, "a");
        Assert.Same(first, pool.getTexture("a", 8, 8));
        Texture2D other = pool.getTexture("c", 4, 2);
        Assert.Equal(4, other.width);
        Assert.Equal(2, other.height);
    }
}

public class PngDecoderTests : EngineTest
{
    static Image Decode(byte[] file, ok_color_format format = ok_color_format.OK_COLOR_FORMAT_RGBA)
    {
        Image image = null;
        // Runs on its own thread with a ten-second wait, so a decoder that never returns fails the
        // test instead of stalling the run.
        var thread = new Thread(() => image = new png_decoder().DecodePng(new Image(), file, format, false, false));
        thread.Start();
        Assert.True(thread.Join(10000), "the decoder hangs");
        return image;
    }

    static byte[] Expected(int width, int height, Func<int, int, byte[]> pixel)
    {
        return Enumerable.Range(0, height).SelectMany(y => Enumerable.Range(0, width).SelectMany(x => pixel(x, y))).ToArray();
    }

    [Theory]
    [InlineData(0, 8)]
    [InlineData(0, 16)]
    [InlineData(2, 8)]
    [InlineData(2, 16)]
    [InlineData(4, 8)]
    [InlineData(4, 16)]
    [InlineData(6, 8)]
    [InlineData(6, 16)]
    public void DecodesEachColourTypeAndDepth(byte colorType, byte depth)
    {
        // Channels per colour type: 0 grey 1, 2 RGB 3, 4 grey-alpha 2, 6 RGBA 4; the other slots
        // are unused.
        int channels = new[] { 1, 0, 3, 0, 2, 0, 4 }[colorType], bytes = depth / 8;
        // Channel c of pixel (x, y) is v = x*30 + y*20 + c*50 (mod 256); 16-bit samples repeat it.
        Func<int, int, int, byte> v = (x, y, c) => (byte)(x * 30 + y * 20 + c * 50);
        // 16-bit samples repeat the byte, so v = 90 is stored as 90, 90, and taking the high byte
        // or scaling both give 90.
        byte[][] rows = PngWriter.Rows(6, 5, (x, y) => Enumerable.Range(0, channels).SelectMany(c => Enumerable.Repeat(v(x, y, c), bytes)).ToArray());
        Image image = Decode(PngWriter.Png(6, 5, colorType, depth, PngWriter.Filter(rows, channels * bytes)));
        // Grey fills R, G and B, and a missing alpha becomes 255.
        Func<int, int, byte[]> rgba = (x, y) => channels == 1 ? new[] { v(x, y, 0), v(x, y, 0), v(x, y, 0), (byte)255 }
            : channels == 2 ? new[] { v(x, y, 0), v(x, y, 0), v(x, y, 0), v(x, y, 1) }
            : channels == 3 ? new[] { v(x, y, 0), v(x, y, 1), v(x, y, 2), (byte)255 }
            : new[] { v(x, y, 0), v(x, y, 1), v(x, y, 2), v(x, y, 3) };
        Assert.Equal(Expected(6, 5, rgba), image.data);
        Assert.Equal(channels % 2 == 0, image.has_alpha);
        image = Decode(PngWriter.Png(6, 5, colorType, depth, PngWriter.Filter(rows, channels * bytes)), ok_color_format.OK_COLOR_FORMAT_ARGB);
        // ARGB moves alpha to the front, and BGRA swaps red and blue.
        Assert.Equal(Expected(6, 5, (x, y) => { byte[] p = rgba(x, y); return new[] { p[3], p[0], p[1], p[2] }; }), image.data);
        image = Decode(PngWriter.Png(6, 5, colorType, depth, PngWriter.Filter(rows, channels * bytes)), ok_color_format.OK_COLOR_FORMAT_BGRA);
        Assert.Equal(Expected(6, 5, (x, y) => { byte[] p = rgba(x, y); return new[] { p[2], p[1], p[0], p[3] }; }), image.data);
    }

    [Fact]
    public void ArgbOutputCanBeFlipped()
    {
        // With the fourth argument set, rows come bottom-up: output row y is image row 1 - y.
        Image image = new png_decoder().DecodePng(new Image(), PngWriter.RgbaPng(3, 2), ok_color_format.OK_COLOR_FORMAT_ARGB, true, false);
        Func<int, int, byte[]> argb = (x, y) => { byte[] p = PngWriter.Pixel(x, 1 - y); return new[] { p[3], p[0], p[1], p[2] }; };
        Assert.Equal(Expected(3, 2, argb), image.data);
        var converted = new Nortetec.Util.buffer_t(8);
        // Converts the two pixels between start and start + 8: (1, 2, 3, 4) becomes (4, 1, 2, 3).
        Nortetec.Util.BitUtil.RGBA8ToARGB(new Nortetec.Util.buffer_t(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }), converted, converted + 8);
        Assert.Equal(new byte[] { 4, 1, 2, 3, 8, 5, 6, 7 }, converted.buffer);
    }

    [Fact]
    public void PaletteWithTransparencyAndGreyBelowEightBits()
    {
        byte[] plte = PngWriter.Chunk("PLTE", new byte[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 });
        // tRNS lists alpha for the first two entries only, so entries 2 and 3 stay opaque.
        byte[] trns = PngWriter.Chunk("tRNS", new byte[] { 0, 128 });
        byte[][] indices = PngWriter.Rows(5, 2, (x, y) => new[] { (byte)((x + y) % 4) });
        Image palette = Decode(PngWriter.Png(5, 2, 3, 8, PngWriter.Filter(indices, 1), 0, CompressionLevel.Optimal, 1, plte, trns));
        byte[] alphas = { 0, 128, 255, 255 };
        Assert.Equal(Expected(5, 2, (x, y) => { int i = (x + y) % 4; return new[] { (byte)(10 + 30 * i), (byte)(20 + 30 * i), (byte)(30 + 30 * i), alphas[i] }; }), palette.data);

        // 2-bit grey: samples 0..3 scale to 0, 85, 170, 255; four pixels a byte, the first highest.
        byte[][] packed = { new byte[] { 0x1b, 0xc0 }, new byte[] { 0xe4, 0x00 } };
        // Below eight bits the filter bpp is 1. 0x1b is 00 01 10 11, the samples 0, 1, 2, 3.
        Image grey = Decode(PngWriter.Png(5, 2, 0, 2, PngWriter.Filter(packed, 1)));
        int[][] samples = { new[] { 0, 1, 2, 3, 3 }, new[] { 3, 2, 1, 0, 0 } };
        Assert.Equal(Expected(5, 2, (x, y) => { byte g = (byte)(85 * samples[y][x]); return new[] { g, g, g, (byte)255 }; }), grey.data);
    }

    [Fact]
    public void DecodesAdam7Interlacing()
    {
        const int w = 9, h = 10;
        // Adam7 tables giving, for each of the seven passes, the first column and its step and the
        // first row and its step.
        int[] sx = { 0, 4, 0, 2, 0, 1, 0 }, dx = { 8, 8, 4, 4, 2, 2, 1 }, sy = { 0, 0, 4, 0, 2, 0, 1 }, dy = { 8, 8, 8, 4, 4, 2, 2 };
        var filtered = new List<byte>();
        for (int pass = 0; pass < 7; pass++)
        {
            var rows = new List<byte[]>();
            for (int y = sy[pass]; y < h; y += dy[pass])
            {
                var row = new List<byte>();
                for (int x = sx[pass]; x < w; x += dx[pass]) row.AddRange(PngWriter.Pixel(x, y));
                // Rows with no pixels in a pass are left out, so an empty pass adds nothing.
                if (row.Count > 0) rows.Add(row.ToArray());
            }
            // Each pass is filtered separately, starting from a zero row.
            filtered.AddRange(PngWriter.Filter(rows.ToArray(), 4));
        }
        Image image = Decode(PngWriter.Png(w, h, 6, 8, filtered.ToArray(), 1));
        Assert.Equal(Expected(w, h, PngWriter.Pixel), image.data);
    }

    [Theory]
    [InlineData(CompressionLevel.NoCompression, 40, 0, 3)]
    [InlineData(CompressionLevel.Optimal, 2, 1, 2)]
    [InlineData(CompressionLevel.Optimal, 40, 2, 7)]
    public void DecodesStoredFixedAndDynamicBlocksOverSplitData(CompressionLevel level, int width, int blockType, int pieces)
    {
        // Pixels past x = 20 vary freely, while the rest repeat. The block type the stream gets is
        // checked before decoding.
        byte[][] rows = PngWriter.Rows(width, 30, (x, y) => x < 20 ? PngWriter.Pixel(x % 7, y % 5) : new byte[] { (byte)(x * y), (byte)(x ^ y), 7, 9 });
        byte[] filtered = PngWriter.Filter(rows, 4);
        // Byte 2 is the first deflate byte after the zlib header. Its bits 1-2 hold the block
        // type: 0 stored, 1 fixed, 2 dynamic.
        Assert.Equal(blockType, (PngWriter.Zlib(filtered, level)[2] >> 1) & 3);
        Image image = Decode(PngWriter.Png(width, 30, 6, 8, filtered, 0, level, pieces));
        Assert.Equal(rows.SelectMany(r => r).ToArray(), image.data);
    }

    [Fact]
    public void BadFilesLogTheirErrorAndReturn()
    {
        byte[] good = PngWriter.RgbaPng(4, 4);
        byte[] badSignature = (byte[])good.Clone();
        badSignature[1] = (byte)'X';
        Decode(badSignature);
        Assert.Contains("Error: Invalid signature (not a PNG file)", EngineHost.log);

        // RGB at depth 4 is not a valid PNG combination, so the header alone is rejected.
        Decode(PngWriter.Png(4, 4, 2, 4, new byte[0]));
        Assert.Contains("Error: Invalid combination of color type (2) and bit depth 4", EngineHost.log);

        byte[][] rows = PngWriter.Rows(2, 2, PngWriter.Pixel);
        byte[] filtered = PngWriter.Filter(rows, 4);
        filtered[0] = 7;
        Decode(PngWriter.Png(2, 2, 6, 8, filtered));
        Assert.Contains("Error: Invalid filter type: 7", EngineHost.log);

        byte[] corrupt = PngWriter.Png(4, 4, 6, 8, PngWriter.Filter(PngWriter.Rows(4, 4, PngWriter.Pixel), 4), 0, CompressionLevel.Fastest);
        // Offset 43 is the first deflate byte: 8 signature bytes, 25 for the IHDR chunk, 8 for the
        // IDAT length and type, and 2 for the zlib header. 0xff there declares a final block of
        // type 3, which does not exist.
        corrupt[8 + 25 + 8 + 2] = 0xff;
        Decode(corrupt);
        Assert.Contains("Error: inflater Error", EngineHost.log);

        // Cutting the last 30 bytes removes IEND and the end of the data, so reading runs out.
        Decode(good.Take(good.Length - 30).ToArray());
        Assert.Contains("Error: Read error: error calling read function.", EngineHost.log);
    }
}
