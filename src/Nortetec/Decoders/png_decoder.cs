/*
 * Decodes a PNG held in a byte array into a four-bytes-per-pixel image buffer, in RGBA, BGRA or
 * ARGB order and optionally premultiplied, or reads only the header facts when info_only is set.
 * DecodePng wraps the bytes in a memory source, and decode_png2 walks the chunks in file order,
 * sending IHDR, CgBI, PLTE and tRNS to readers that fill decoder fields. Every IDAT chunk goes to
 * read_data, which sets up the converter and buffers once and then inflates, unfilters and
 * converts rows. Decoding state is kept in fields so a row or interlace pass can span several IDAT
 * chunks. Header, palette, transparency and CgBI chunks must come before the first IDAT, because
 * the pixel conversion is fixed at that point.
 */
using UnityEngine;
using System;
using Nortetec.Util;


namespace Nortetec.Decoders
{
    /// <summary>
    /// Holds the state for one decode. The fields are never reset, so a new instance is needed for
    /// each image.
    /// </summary>
    internal class png_decoder
    {
        /// <summary>
        /// Converts one row of unfiltered source samples into four-byte output pixels from
        /// dst_start up to dst_end.
        /// </summary>
        delegate void ColorBlit (buffer_t src, buffer_t dst_start, buffer_t dst_end);
        
        
        
        /// <summary>
        /// Checked on each turn of read_data's main loop. Once set, read_data returns false, and
        /// the chunk loop stops at the current IDAT.
        /// </summary>
        bool stopDecoding;
        
        /// <summary>
        /// PNG row filter types. Each row's leading byte holds one of the first five values.
        /// NUM_FILTERS only counts them.
        /// </summary>
        enum filter_type

        {

            FILTER_NONE = 0,

            FILTER_SUB = 1,

            FILTER_UP = 2,

            FILTER_AVG = 3,

            FILTER_PAETH = 4,

            NUM_FILTERS = 5

        };

        



        public ok_image image ;

        /// <summary>
        /// Memory source that every ok_read and ok_seek call reads from, sequentially.
        /// </summary>
        public ok_memory_source reader_data;


        public ok_color_format color_format;
        public bool flip_y;
        public bool info_only;


        /// <summary>
        /// Built once in CreateBuffers and kept across IDAT chunks, because one deflate stream
        /// spans all of them.
        /// </summary>
        public ok_inflater inflater;
        /// <summary>
        /// Bytes of the current filtered row gathered so far. A row can take several inflate calls
        /// or several chunks to fill.
        /// </summary>
        public int inflater_bytes_read;

        /// <summary>
        /// Staging area for at most inflate_buffer_size bytes of compressed IDAT data at a time.
        /// </summary>
        public buffer_t inflate_buffer;
        /// <summary>
        /// The row being filled and unfiltered. Both row buffers hold max_bytes_per_scanline bytes,
        /// which is enough for every pass, since no pass is wider than the image.
        /// </summary>
        public buffer_t curr_scanline;
        public buffer_t prev_scanline;

        /// <summary>
        /// Row index within the current interlace pass. It is zero-based and reset at each pass
        /// start.
        /// </summary>
        public uint scanline;

        /// <summary>
        /// Zero before the first row. It then runs 1 to num_passes, and reaching num_passes + 1
        /// means decoding is done.
        /// </summary>
        public byte interlace_pass;
        /// <summary>
        /// Set to true by read_header, so the first turn of read_data's loop moves to pass 1. It is
        /// set again after each pass's last row.
        /// </summary>
        public bool ready_for_next_interlace_pass;

        /// <summary>
        /// Output-format staging row for interlaced passes 1 to 6, which is later scattered into
        /// image.data at the pass's column spacing.
        /// </summary>
        public byte[] temp_data_row;
        public bool decoding_completed;


        public byte bit_depth;
        public byte color_type;
        public byte interlace_method;

        /// <summary>
        /// Up to 256 entries of four bytes each. The first three bytes are already in output
        /// channel order, and the fourth holds alpha, which defaults to 255.
        /// </summary>
        public byte[] palette = new byte[1024];
        public uint palette_length;

        /// <summary>
        /// Set by a grayscale or RGB tRNS chunk. Pixels that equal the key get alpha zero in the
        /// generic conversion path.
        /// </summary>
        public bool has_single_transparent_color;
        public ushort[] single_transparent_color_key = new ushort[3];

        /// <summary>
        /// Set when a CgBI chunk is seen. It makes the source count as BGR and premultiplied, and
        /// it is passed to the inflater.
        /// </summary>
        public bool is_ios_format;



        /// <summary>
        /// True only for color types 4 and 6, whose samples carry their own alpha. It gates the
        /// premultiply and unpremultiply passes.
        /// </summary>
        bool has_full_alpha;
        bool src_is_premultiplied;
        bool dst_is_premultiplied;
        bool src_is_bgr;
        bool dst_is_bgr;
        /// <summary>
        /// True when an RGB-type source and the output disagree on BGR order, so red and blue must
        /// trade places.
        /// </summary>
        bool should_byteswap;


        /// <summary>
        /// Size in bytes of the compressed-input staging buffer.
        /// </summary>
        int inflate_buffer_size;

        int num_passes;
        /// <summary>
        /// Bits per pixel over all samples, for example 8-bit RGB gives 24. bytes_per_pixel rounds
        /// this up to at least one, which is the byte distance the filters look back.
        /// </summary>
        int bits_per_pixel;
        int bytes_per_pixel;
        /// <summary>
        /// Bytes in one full-width filtered row, including the leading filter byte.
        /// </summary>
        int max_bytes_per_scanline;
        /// <summary>
        /// Makes Init run only on the first IDAT chunk.
        /// </summary>
        bool init;

        ColorBlit blit_funct;
        /// <summary>
        /// When set, it takes precedence over blit_funct in transform_scanline. It is built only
        /// for ARGB output of gray 8-bit, gray-with-alpha and RGBA sources.
        /// </summary>
        ColorConv colorConv;



        /// <summary>
        /// Reused for every row and repositioned with Set and Add. They bound the
        /// four-byte-per-pixel output span of the current row.
        /// </summary>
        buffer_t dst_start = new buffer_t();
        buffer_t dst_end = new buffer_t();
        public png_decoder()
        {

        }


        /// <summary>
        /// The fixed eight-byte signature that every PNG file must begin with.
        /// </summary>
        static byte[] png_signature = new byte[] { 137,80,78,71,13,10,26,10 };
        
        /// <summary>
        /// Chunk type codes packed as big-endian 32-bit values, so they compare directly with the
        /// type field read by readBE32.
        /// </summary>
        static uint CHUNK_IHDR = PNG_TYPE('I', 'H', 'D', 'R');
        static uint CHUNK_PLTE = PNG_TYPE('P', 'L', 'T', 'E');
        static uint CHUNK_TRNS = PNG_TYPE('t', 'R', 'N', 'S');
        static uint CHUNK_IDAT = PNG_TYPE('I', 'D', 'A', 'T');
        static uint CHUNK_IEND = PNG_TYPE('I', 'E', 'N', 'D');
        /// <summary>
        /// CgBI marks the variant flagged by is_ios_format.
        /// </summary>
        static uint CHUNK_CGBI = PNG_TYPE('C', 'g', 'B', 'I');


        /// <summary>
        /// Samples per pixel, indexed by PNG color type. The zeros at types 1 and 5 are never used,
        /// because read_header rejects those types first.
        /// </summary>
        static int[] SAMPLES_PER_PIXEL = new int[] { 1, 0, 3, 1, 2, 0, 4 };

        //2: RGB
        //3: paletted
        //4: grayscale with alpha
        //6: RGBA    

    
        const byte COLOR_TYPE_GRAYSCALE = 0;
        const byte COLOR_TYPE_RGB = 2;
        const byte COLOR_TYPE_PALETTE = 3;
        const byte COLOR_TYPE_GRAYSCALE_WITH_ALPHA = 4;
        const byte COLOR_TYPE_RGB_WITH_ALPHA = 6;

        /// <summary>
        /// Packs four ASCII characters with the first one in the most significant byte, matching
        /// how the chunk type is read from the file.
        /// </summary>
        static uint PNG_TYPE(char a, char b, char c, char d)
        {
            return (((uint)(a) << 24) | ((uint)(b) << 16) | ((uint)(c) << 8) | (uint)(d));
        }

        /// <summary>
        /// Wraps the whole array in a memory source whose remaining count is the array length, then
        /// decodes into image. The same image object is returned whether or not decoding succeeded,
        /// and failures show up only as logged errors.
        /// </summary>
        public Image DecodePng(Image image,byte[] data, ok_color_format output_color_format, bool flip_y, bool info_only)
        {
            ok_memory_source mem ;
            mem = new ok_memory_source();
            mem.buffer = new buffer_t(data);
            mem.remaining_bytes = data.Length;

            decode_png(image,mem, output_color_format, flip_y, info_only);

            return image;
        }


        /// <summary>
        /// Asks a running decode to stop. read_data checks the flag once per loop turn, so the stop
        /// happens at the next turn.
        /// </summary>
        public void StopDecoding()
        {
            stopDecoding = true;
        }
        /// <summary>
        /// Stores the call options in fields, which all later chunk readers use, and then runs the
        /// chunk loop.
        /// </summary>
        void decode_png(ok_image image, ok_memory_source reader_data, ok_color_format color_format, bool flip_y, bool info_only) 
        {

            this.image = image;
            
            this.reader_data = reader_data;
            this.color_format = color_format;
            this.flip_y = flip_y;
            this.info_only = info_only;


            decode_png2();
        }




        /// <summary>
        /// Every failure path logs where needed and returns early, so the image is left partly
        /// filled rather than an exception being thrown.
        /// </summary>
        void decode_png2() 
        {
            png_decoder d = this;
            buffer_t magic = new buffer_t(8);

            // The first eight bytes must match png_signature. A short read ends decoding at once.
            if (!ok_read(magic, magic.size))
            {
                return; 
            }

            if (MemUtil.memcmp(magic.buffer, png_signature, 8) != 0) 
            {
                Debug.LogError("Invalid signature (not a PNG file)");

                return ;
            }

            bool done = false;

            // Each turn handles one chunk: an eight-byte header, then length bytes of data, then a
            // four-byte CRC.
            while (!done) 
            {
                buffer_t chunk_header = new buffer_t(8);
                buffer_t chunk_crc = new buffer_t(4);

                if (!ok_read(chunk_header, chunk_header.size))
                {
                    return;
                }

                // The length and type fields are read in file order from the same header buffer.
                uint chunk_length = chunk_header.readBE32();
                uint chunk_type = chunk_header.readBE32();

                bool chunk_ok = false;

                if (chunk_type == CHUNK_IHDR) 
                {
                    chunk_ok = read_header(chunk_length);

                    // In info-only mode, color types 4 and 6 already answer the alpha question, so
                    // nothing past IHDR is needed.
                    if (chunk_ok && info_only && image.has_alpha)
                    {
                        return;
                    }
                }
                else if (chunk_type == CHUNK_CGBI) 
                {
                    // The CgBI payload is skipped. Only the fact that the chunk exists matters.
                    chunk_ok = ok_seek(chunk_length);
                    d.is_ios_format = true;
                } 
                else if (chunk_type == CHUNK_PLTE && !info_only) 
                {
                    // In info-only mode PLTE falls through to the final else branch and is
                    // skipped.
                    chunk_ok = read_palette(chunk_length);
                }
                else if (chunk_type == CHUNK_TRNS)
                {
                    // In info-only mode, any tRNS chunk means the image has transparency, and that
                    // is the last fact needed.
                    if (info_only)
                    {
                        image.has_alpha = true;
                        return;
                    }

                    chunk_ok = read_transparency(chunk_length);
                }
                else if (chunk_type == CHUNK_IDAT) 
                {
                    // Reaching image data in info-only mode means no tRNS came first, so has_alpha
                    // keeps its header value.
                    if (info_only)
                    {
                        return; 
                    }

                    chunk_ok = read_data(chunk_length);
                }
                else if (chunk_type == CHUNK_IEND) 
                {
                    // IEND ends the loop after its CRC is consumed.
                    chunk_ok = ok_seek(chunk_length);
                    done = true;
                } 
                else
                {
                    // Unknown or ancillary chunks are skipped by their declared length.
                    chunk_ok = ok_seek(chunk_length);
                }

                if (!chunk_ok)
                {
                    return; 
                }

                // Consumes the CRC bytes so the next header read starts at the following chunk.
                if (!ok_read(chunk_crc, chunk_crc.size))
                {
                    return;
                }
            }

            // Reached only after IEND. Without a completed final pass, the IDAT data was absent or
            // ran short.
            if (!d.decoding_completed) 
            {
                Debug.LogError("Missing image data");
            }
        }

        /// <summary>
        /// Scales the first three bytes of a four-byte pixel by its fourth byte, rounding to
        /// nearest. For example, alpha 128 and channel 200 give (25600 + 127) / 255 = 100. Zero
        /// alpha clears the color, and alpha 255 leaves it unchanged.
        /// </summary>
        static void premultiply(buffer_t dst) 
        {
            byte a = dst[3];

            if (a == 0) 
            {
                dst[0] = 0;
                dst[1] = 0;
                dst[2 ] = 0;
            } 
            else if (a < 255) 
            {
                dst[2] = (byte)((a * dst[2] + 127) / 255);
                dst[0] = (byte)((a * dst[0] + 127) / 255);
                dst[1] = (byte)((a * dst[1] + 127) / 255);
            }
        }

        /// <summary>
        /// Reverses premultiply with truncating division. For example, alpha 128 and channel 100
        /// give 25500 / 128 = 199. Alpha 0 and alpha 255 leave the pixel as it is.
        /// </summary>
        static void unpremultiply(buffer_t dst) 
        {
            byte a = dst[3];

            if (a > 0 && a < 255)
            {
                dst[0] = (byte)(255 * dst[0] / a);
                dst[1] = (byte)(255 * dst[1] / a);
                dst[2] = (byte)(255 * dst[2] / a);
            }
        }





        /// <summary>
        /// Parses and checks IHDR, then sets has_alpha and the interlace state. Every later buffer
        /// size depends on the fields set here.
        /// </summary>
        bool read_header(uint chunk_length) 
        {
            if (chunk_length != 13) 
            {
                Debug.LogError("Invalid IHDR chunk length:" + chunk_length);
                return false;
            }

            buffer_t chunk_data = new buffer_t(13);


            if (!ok_read(chunk_data, chunk_data.size))
            {
                return false; 
            }

            // Width and height are unsigned in the file. Values of 2^31 or more turn negative
            // after the cast and are rejected below.
            image.width = (int)chunk_data.readBE32();
            image.height = (int)chunk_data.readBE32();
            bit_depth = chunk_data.read8();
            color_type = chunk_data.read8();

            byte compression_method = chunk_data.read8();
            byte filter_method = chunk_data.read8();
            interlace_method = chunk_data.read8();

            if (compression_method != 0)
            {
                Debug.LogError("Invalid compression method: " + compression_method);
                return false;
            }

            if (filter_method != 0) 
            {
                Debug.LogError("Invalid filter method: " + filter_method);
                return false;
            }

            if (interlace_method != 0 && interlace_method != 1)
            {
                Debug.LogError("Invalid interlace method: " + interlace_method);
                return false;
            }

            int ct = color_type;
            int bd = bit_depth;

            // These are the only color type and bit depth pairs that PNG allows. The check also
            // keeps types 1 and 5, which have no entry in SAMPLES_PER_PIXEL, from reaching the
            // size math.
            bool is_combination_ok = ct == 0 && (bd == 1 || bd == 2 || bd == 4 || bd == 8 || bd == 16) ||

                                        ct == 2 && (bd == 8 || bd == 16) ||

                                        ct == 3 && (bd == 1 || bd == 2 || bd == 4 || bd == 8) ||

                                        ct == 4 && (bd == 8 || bd == 16) ||

                                        ct == 6 && (bd == 8 || bd == 16);



            if (!is_combination_ok) 
            {
                Debug.LogError("Invalid combination of color type (" + ct + ") and bit depth " + bd);
                return false;
            }

            if (image.width <= 0 || image.height <= 0)
            {
                Debug.LogError("Invalid image dimensions: " + image.width + "x" + image.height);
                return false;
            }

            // Filtered row size with the filter byte included. For example, width 100 in 8-bit RGB
            // gives 1 + (2400 + 7) / 8 = 301.
            long scanline_bytes = 1 + ((long)image.width * bd * SAMPLES_PER_PIXEL[ct] + 7) / 8;

            // Output is always four bytes per pixel, so width * height * 4 must fit in an int for
            // the byte array allocation in CreateBuffers.
            if ((long)image.width * image.height * 4 > int.MaxValue || scanline_bytes > int.MaxValue)
            {
                Debug.LogError("Image too large: " + image.width + "x" + image.height);
                return false;
            }




            // Only the alpha-carrying color types are marked here. A later tRNS chunk can also set
            // has_alpha.
            image.has_alpha = ct == 4 || ct == 6;

            interlace_pass = 0;
            ready_for_next_interlace_pass = true;

            return true;
        }




        /// <summary>
        /// Reads RGB triples into four-byte entries with alpha 255. When is_ios_format and BGR
        /// output disagree, the first and third bytes are swapped, so entries are stored in output
        /// channel order.
        /// </summary>
        bool read_palette(uint chunk_length) 
        {
            // The length must be a whole number of three-byte entries, with at most 256 of them.
            // For example, 9 gives 3 entries, while 10 fails the multiply-back check.
            palette_length = chunk_length / 3;

            if (palette_length > 256 || palette_length * 3 != chunk_length)
            {
                Debug.LogError("Invalid palette chunk length: " + chunk_length);
                return false;
            }

            bool is_ios = is_ios_format;
            bool color_format_is_bgr = color_format == ok_color_format.OK_COLOR_FORMAT_BGRA || color_format == ok_color_format.OK_COLOR_FORMAT_BGRA_PRE;

            bool format_is_invalid = (is_ios != color_format_is_bgr);

            byte[] dest = palette;
            buffer_t palette_swatch_ptr = new buffer_t (3);

            int paletteIndex = 0;

            for (int i = 0; i < palette_length; i++) 
            {
                if (!ok_read(palette_swatch_ptr, 3))
                {
                    return false;
                }

                if (format_is_invalid) 
                {
                    dest[paletteIndex++] = palette_swatch_ptr[2]; 
                    dest[paletteIndex++] = palette_swatch_ptr[1];
                    dest[paletteIndex++] = palette_swatch_ptr[0];  
                } 
                else 
                {
                    dest[paletteIndex++] = palette_swatch_ptr[0]; 
                    dest[paletteIndex++] = palette_swatch_ptr[1];
                    dest[paletteIndex++] = palette_swatch_ptr[2]; 
                }

                // Opaque by default. Entries not covered by a later tRNS chunk stay at 255.
                dest[paletteIndex++] = 255; 
            }

            return true;
        }





        /// <summary>
        /// Palette images get per-entry alpha. Grayscale and RGB images get a single 16-bit color
        /// key. Other color types fail.
        /// </summary>
        bool read_transparency(uint chunk_length) 
        {
            image.has_alpha = true;



            if (color_type == COLOR_TYPE_PALETTE) 
            {
                // Compares against the palette length already read, so with no earlier PLTE, any
                // nonzero length fails.
                if (chunk_length > palette_length) 
                {
                    Debug.LogError("Invalid transparency length for palette color type: " + chunk_length);
                    return false;
                }
                // Premultiplied output is applied to the palette entries here, once, because the
                // pixel paths later copy palette bytes unchanged.
                bool convert_to_premult = color_format == ok_color_format.OK_COLOR_FORMAT_BGRA_PRE
                             || color_format == ok_color_format.OK_COLOR_FORMAT_RGBA_PRE;

                buffer_t src = new buffer_t(palette);


                for (int i = 0; i < chunk_length; i++) 
                {
                    // Each alpha byte is read straight into byte 3 of entry i. src then moves by
                    // one four-byte entry.
                    if (!ok_read(src + 3, 1))
                    {
                        return false;
                    }

                    if (convert_to_premult)
                    {
                        premultiply(src); 
                    }

                    src.Add(4);
                }

                return true;
            } 
            else if (color_type == COLOR_TYPE_GRAYSCALE) 
            {
                if (chunk_length != 2)
                {
                    Debug.LogError("Invalid transparency length for grayscale color type: " + chunk_length);
                    return false;
                }


                buffer_t chunk_data = new buffer_t(2);


                if (!ok_read(chunk_data, chunk_data.size))
                {
                    return false; 
                }

                // The gray key is copied to all three slots so the per-pixel r, g and b comparison
                // matches gray pixels.
                ushort g_or_i = chunk_data.readBE16();
                single_transparent_color_key[0] = g_or_i;
                single_transparent_color_key[1] = g_or_i;
                single_transparent_color_key[2] = g_or_i;
                has_single_transparent_color = true;

                return true;
            } 
            else if (color_type == COLOR_TYPE_RGB) 
            {
                if (chunk_length != 6) 
                {
                    Debug.LogError("Invalid transparency length for truecolor color type: " + chunk_length);
                    return false;
                }


                buffer_t chunk_data = new buffer_t(6);


                if (!ok_read(chunk_data, (int)chunk_data.size))
                {
                    return false; 
                }

                // Keys are kept at the file's bit depth. The generic conversion path scales them
                // to 8 bits when needed.
                single_transparent_color_key[0] = chunk_data.readBE16();
                single_transparent_color_key[1] = chunk_data.readBE16();
                single_transparent_color_key[2] = chunk_data.readBE16();
                has_single_transparent_color = true; 

                return true;
            } 
            else 
            {
                Debug.LogError("Invalid transparency for color type " + color_type);
                return false;
            }
        }




        /// <summary>
        /// Runs only on the first IDAT. Color rules, sizes and buffers are fixed from whatever
        /// chunks came before it.
        /// </summary>
        void Init()
        {
            if (init)
                return;

            init = true;
            // SetColorFunction must come before CreateBuffers only in the sense that both read
            // header and palette state. CalculateBitDepth must come before CreateBuffers, which
            // sizes the row buffers from max_bytes_per_scanline.
            SetColorFunction();
            CalculateBitDepth();
            CreateBuffers();
        }

        /// <summary>
        /// Picks a fast row converter for common 8-bit cases. Any case left without colorConv or a
        /// matching branch in transform_scanline goes through the generic per-pixel path.
        /// </summary>
        private void SetColorFunction()
        {

            // Palette alpha from tRNS does not count here. Palette premultiplication is handled in
            // read_transparency instead.
            has_full_alpha = color_type == COLOR_TYPE_GRAYSCALE_WITH_ALPHA || color_type == COLOR_TYPE_RGB_WITH_ALPHA;

            // iOS images are premultiplied by Apple's pngcrush tool.
            src_is_premultiplied = is_ios_format;
            dst_is_premultiplied = (color_format == ok_color_format.OK_COLOR_FORMAT_RGBA_PRE || color_format == ok_color_format.OK_COLOR_FORMAT_BGRA_PRE);

            src_is_bgr = is_ios_format;
            dst_is_bgr = (color_format == ok_color_format.OK_COLOR_FORMAT_BGRA || color_format == ok_color_format.OK_COLOR_FORMAT_BGRA_PRE);

            // Only RGB-type sources need swapping. Palette entries were stored pre-swapped, and
            // gray has nothing to swap.
            should_byteswap = (color_type == COLOR_TYPE_RGB || color_type == COLOR_TYPE_RGB_WITH_ALPHA) && (src_is_bgr != dst_is_bgr);


            // The fast gray and RGB paths are used only without a color key, because the key test
            // lives in the generic path.
            if (color_type == COLOR_TYPE_GRAYSCALE && bit_depth == 8 && !has_single_transparent_color)
            {
                if (color_format == ok_color_format.OK_COLOR_FORMAT_ARGB)
                {
                    blit_funct = BitUtil.Gray8ToARGB;
                    // The s_ fields are source byte offsets within one pixel and the d_ fields are
                    // destination offsets. ARGB puts alpha at destination offset 0 and the colors
                    // at 1 to 3. Gray has no alpha sample, so s_a is -1.
                    colorConv = new ColorConv();
                    colorConv.src_bytes_per_pixel = 1 * (uint)( bit_depth / 8);
                    colorConv.bit_depth = bit_depth;
                    colorConv.s_r =0;
                    colorConv.s_g = 0;
                    colorConv.s_b = 0;
                    colorConv.s_a = -1;

                    colorConv.d_r = 1;
                    colorConv.d_g = 2;
                    colorConv.d_b = 3;
                    colorConv.d_a = 0;

                }
                else
                {
                    blit_funct = BitUtil.Gray8ToRGBA;
                }
            }
            else if (color_type == COLOR_TYPE_RGB && bit_depth == 8 && !has_single_transparent_color)
            {
                // For ARGB output the row converter itself places the channels, so no byteswap
                // pass is needed afterwards.
                if (color_format == ok_color_format.OK_COLOR_FORMAT_ARGB)
                {
                    if (should_byteswap)
                    {
                        blit_funct = BitUtil.RGB8ToABGR;
                    }
                    else
                    {
                        blit_funct = BitUtil.RGB8ToARGB;
                    }
                }
                else
                {
                    if (should_byteswap)
                    {
                        blit_funct = BitUtil.RGB8ToBGRA;
                    }
                    else
                    {
                        blit_funct = BitUtil.RGB8ToRGBA;
                    }
                }
            }
        
            else if (color_type == COLOR_TYPE_GRAYSCALE_WITH_ALPHA && (bit_depth == 8 || bit_depth == 16))
            {
                // Gray with alpha: the value sits at source offset 0 and alpha at offset 1. For
                // 16-bit samples, src_bytes_per_pixel doubles to 4.
                if (color_format == ok_color_format.OK_COLOR_FORMAT_ARGB)
                {
                    Debug.Log("GrayA8ToARGB");
                    blit_funct = BitUtil.GrayA8ToARGB;
                    colorConv = new ColorConv();
                    colorConv.src_bytes_per_pixel = 2 * (uint)( bit_depth / 8);
                    colorConv.bit_depth = bit_depth;
                    colorConv.s_r =0;
                    colorConv.s_g = 0;
                    colorConv.s_b = 0;
                    colorConv.s_a = 1;

                    colorConv.d_r = 1;
                    colorConv.d_g = 2;
                    colorConv.d_b = 3;
                    colorConv.d_a = 0;


                }
                else
                {
                    blit_funct = BitUtil.GrayA8ToRGBA;
                }

            }
            else if (color_type == COLOR_TYPE_RGB_WITH_ALPHA && (bit_depth == 8 || bit_depth == 16))
            {
                // For 16-bit non-ARGB output, the blit_funct chosen here is not called, since
                // transform_scanline tests for bit depth 8 before using it, and those rows go
                // through the generic path.
                if (color_format == ok_color_format.OK_COLOR_FORMAT_ARGB)
                {
                    blit_funct = BitUtil.RGBA8ToARGB;

                    colorConv = new ColorConv();
                    colorConv.src_bytes_per_pixel = 4 * (uint)( bit_depth / 8);
                    colorConv.bit_depth = bit_depth;
                    colorConv.s_r =0;
                    colorConv.s_g = 1;
                    colorConv.s_b = 2;
                    colorConv.s_a = 3;

                    colorConv.d_r = 1;
                    colorConv.d_g = 2;
                    colorConv.d_b = 3;
                    colorConv.d_a = 0;

                }
                else
                {
                    blit_funct = BitUtil.RGBA8ToRGBA;
                }
            }
        }

        /// <summary>
        /// Derives the row geometry from the header. For example, 1-bit gray at width 10 gives
        /// bits_per_pixel 1, bytes_per_pixel 1 and max_bytes_per_scanline 1 + (10 + 7) / 8 = 3.
        /// </summary>
        void CalculateBitDepth()
        {
            inflate_buffer_size = 65536;

            // Interlace method 1 means seven passes. Method 0 is a single pass.
            num_passes = interlace_method == 0 ? 1 : 7;

            bits_per_pixel = bit_depth * SAMPLES_PER_PIXEL[color_type];
            bytes_per_pixel = (bits_per_pixel + 7) / 8;
            max_bytes_per_scanline = (int)(1 + ((long)image.width * bits_per_pixel + 7) / 8);
        }

        /// <summary>
        /// Allocates only what is still null, so a caller-supplied image.data is written into
        /// directly. Its size is expected to be width * height * 4.
        /// </summary>
        void CreateBuffers()
        {
            if (image.data == null) 
            {
                long byte_count = (long)image.width * image.height * 4;

                if (byte_count > 0 && byte_count <= int.MaxValue)
                {
                    image.data = new Byte[(int)byte_count];  
                }


                if (image.data == null) 
                {
                    Debug.LogError("Couldn't allocate memory for image");
                    return;
                }
            }

            if (prev_scanline == null) 
            {
                prev_scanline = new buffer_t((uint)max_bytes_per_scanline);
            }

            if (curr_scanline == null) 
            {
                curr_scanline = new buffer_t((uint)max_bytes_per_scanline);
            }

            if (inflate_buffer == null) 
            {
                inflate_buffer = new buffer_t((uint)inflate_buffer_size);
            }

            // The interlace staging row is width * 4 bytes, enough for the widest pass that uses
            // it.
            if (interlace_method == 1 && temp_data_row == null) 
            {
                temp_data_row = new Byte[image.width * 4];
            }

            if (curr_scanline == null || prev_scanline == null || inflate_buffer == null || (interlace_method == 1 && temp_data_row == null)) 
            {
                Debug.LogError("Couldn't allocate buffers");
                return;
            }

            if (inflater == null) 
            {
                inflater = new ok_inflater(is_ios_format);

                if (inflater == null)
                {
                    Debug.LogError("Couldn't init inflater");
                    return;
                }
            }
        }




        /// <summary>
        /// Handles one IDAT chunk of bytes_remaining bytes. It returns true once the chunk is
        /// consumed, with partial row and pass progress kept in fields for the next IDAT. It
        /// returns false on an error or on a stop request.
        /// </summary>
        bool read_data(uint bytes_remaining) 
        {
            Init();

            // Data after the last pass is skipped so the chunk loop stays aligned.
            if (decoding_completed) 
            {
                if (bytes_remaining > 0)
                {
                    return ok_seek(bytes_remaining);
                }

                return true;
            }

            // Recomputed on each call because these locals do not survive between IDAT chunks,
            // while interlace_pass and scanline do.
            var scanline_1_width = get_width_for_pass();
            var scanline_1_height = get_height_for_pass();

            UInt32 filtered_scanline_bytes = (uint)(1 + ((long)scanline_1_width * bits_per_pixel + 7) / 8);


            while (!stopDecoding) 
            {
                // Moves through passes until one has rows to decode. Passes with zero width or
                // height, such as pass 2 of an image four pixels wide, are skipped without reading
                // data.
                while (ready_for_next_interlace_pass) 
                {
                    ready_for_next_interlace_pass = false;

                    scanline = 0;
                    interlace_pass++;


                    // All passes are done. Any rest of this chunk is skipped.
                    if (interlace_pass == (num_passes + 1)) 
                    {
                        decoding_completed = true;

                        if(bytes_remaining > 0)
                        {
                            return ok_seek(bytes_remaining);
                        }
                        else
                        {
                            return true;
                        }
                    }

                    scanline_1_width = get_width_for_pass();
                    scanline_1_height = get_height_for_pass();

                    filtered_scanline_bytes = (uint)(1 + ((long)scanline_1_width * bits_per_pixel + 7) / 8);
                    if (scanline_1_width == 0 || scanline_1_height == 0)
                    {
                        ready_for_next_interlace_pass = true;
                    }
                    else
                    {
                        // Zeroing prev_scanline gives each pass's first row the all-zero previous
                        // row that the Up, Average and Paeth filters expect.
                        MemUtil.memset(curr_scanline, 0, filtered_scanline_bytes);
                        MemUtil.memset(prev_scanline, 0, filtered_scanline_bytes);
                        inflater_bytes_read = 0;
                    }
                }

                // New compressed bytes are fed only when the inflater has used up its input. An
                // empty rest of the chunk returns true, and decoding resumes at the next IDAT.
                if (ok_inflater.ok_inflater_needs_input(inflater)) 
                {
                    if (bytes_remaining == 0) 
                    {
                        return true;
                    }

                    // Feeds at most inflate_buffer_size bytes per read. For example, a 100000-byte
                    // chunk is fed as 65536 and then 34464.
                    uint bytes_to_read = (uint)(Mathf.Min(inflate_buffer_size, bytes_remaining));

                    if (!ok_read(inflate_buffer, (int)bytes_to_read))
                    {
                        return false;
                    }

                    bytes_remaining -= bytes_to_read;

                    ok_inflater.ok_inflater_set_input(inflater, inflate_buffer, bytes_to_read);
                }

                // Asks for only the bytes still missing from the current filtered row, writing
                // after those already held.
                int bytes_read = inflater.ok_inflater_inflate(curr_scanline + (uint)inflater_bytes_read, filtered_scanline_bytes - (uint)inflater_bytes_read);

                if (bytes_read < 0)
                {
                    Debug.LogError("inflater Error");
                    return false;
                }

                inflater_bytes_read += bytes_read;

                // Only a complete row, filter byte included, is unfiltered and converted.
                if (inflater_bytes_read == filtered_scanline_bytes) 
                {
                    int filter = curr_scanline[0];

                    // Filter 0 needs no work. Values of 5 and above are rejected.
                    if (filter > 0 && filter < 5)
                    {
                        decode_filter(curr_scanline + 1, prev_scanline + 1, filtered_scanline_bytes - 1, (filter_type)filter, bytes_per_pixel);
                    }
                    else if (filter != 0)
                    {
                        Debug.LogError("Invalid filter type: " + filter);
                        return false;
                    }

                    if (!transform_scanline(curr_scanline + 1, scanline_1_width))
                    {
                        return false;
                    }



                    // The last row of a pass triggers the move to the next pass on the next loop
                    // turn.
                    scanline++;

                    if (scanline == scanline_1_height)
                    {
                        ready_for_next_interlace_pass = true;
                    }
                    else
                    {
                        // The row just unfiltered becomes the previous row for the next one.
                        // Swapping the references avoids copying.
                        buffer_t temp = curr_scanline;
                        curr_scanline = prev_scanline;
                        prev_scanline = temp;
                        inflater_bytes_read = 0;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Succeeds only when the source returns exactly the number of bytes asked for. A short
        /// read counts as an error.
        /// </summary>
        bool ok_read(buffer_t data, int length) 
        {
            if (reader_data.read(data, (int)length) == length)
            {
                return true;
            }
            else
            {
                Debug.LogError("Read error: error calling read function.");
                return false;
            }
        }

        /// <summary>
        /// Succeeds only when the source's seek returns 0.
        /// </summary>
        bool ok_seek(uint length) 
        {
            if (reader_data.seek(length) == 0)
            {
                return true;
            }
            else
            {
                Debug.LogError("Read error: error calling seek function.");
                return false;
            }
        }


        /// <summary>
        /// Number of pixels per row in the current interlace pass, with the same value as the full
        /// width when not interlaced. For example, at width 10, passes 1 to 7 give 2, 1, 3, 2, 5, 5
        /// and 10.
        /// </summary>
        UInt32 get_width_for_pass() 
        {
            UInt32 width = (uint)image.width;


            if (interlace_method == 0)
            {
                return width; 
            }

            // Pass 0 only occurs on the first read_data call before any pass has started. It gives
            // 0 here, and the loop then recomputes the width.
            switch (interlace_pass) 
            {
                case 1: 
                    return (width + 7) / 8;

                case 2: 
                    return (width + 3) / 8;

                case 3: 
                    return (width + 3) / 4;

                case 4: 
                    return (width + 1) / 4;

                case 5: 
                    return (width + 1) / 2;

                case 6: 
                    return width / 2;

                case 7: 
                    return width;
            }

            return 0;
        }

        /// <summary>
        /// Number of rows in the current interlace pass. For example, at height 10, passes 1 to 7
        /// give 2, 2, 1, 3, 2, 5 and 5.
        /// </summary>
        UInt32 get_height_for_pass() 
        {
            UInt32 height = (uint)image.height;

            if (interlace_method == 0)
            {
                return height; 
            }

            switch (interlace_pass) 
            {
                case 1: 
                    return (height + 7) / 8;

                case 2: 
                    return (height + 7) / 8;

                case 3: 
                    return (height + 3) / 8;

                case 4: 
                    return (height + 3) / 4;

                case 5: 
                    return (height + 1) / 4;

                case 6: 
                    return (height + 1) / 2;

                case 7: 
                    return height / 2;
            }

            return 0;
        }


        /// <summary>
        /// Converts one unfiltered row of width pixels into four-byte output. Non-interlaced rows
        /// and pass 7 go straight into image.data, and passes 1 to 6 are written to temp_data_row
        /// and then scattered. Channel swapping and premultiplication are then applied as needed.
        /// </summary>
        bool transform_scanline(buffer_t src, uint width) 
        {
            uint dest_scanline_bytes = (uint)(image.width * 4);
            bool alpha_first = color_format == ok_color_format.OK_COLOR_FORMAT_ARGB;
            // Cleared for this row only where the row was already written swapped.
            bool byteswap = should_byteswap;


            if (interlace_method == 0) 
            {
                // With flip_y, row 0 of the file lands on the last output row.
                uint y = (uint)(flip_y ?  image.height - (int)scanline - 1 :  (int)scanline);
                dst_start.Set( image.data);
                dst_start.Add( y * dest_scanline_bytes );
            }
            else 
            {
                // Pass 7 covers every column of the odd rows, so its rows need no scatter and go
                // to row scanline * 2 + 1.
                if (interlace_pass == 7) 
                {
                    uint sample_y = scanline * 2 + 1;
                    uint image_y = (uint)(flip_y ? image.height - (int)sample_y - 1 : (int)sample_y);
                    dst_start.Set( image.data);
                    dst_start.Add( image_y * dest_scanline_bytes );
                }
                else 
                {
                    dst_start.Set( temp_data_row);
                }
            }


            // The end of the output span is width * 4 bytes after the start, and each converter
            // writes exactly that much.
            dst_end.Set(dst_start);
            dst_end.Add( width * 4);

            // Takes precedence over every blit case below, and for these rows byteswap keeps its
            // initial value.
            if (colorConv!=null)
            {
                colorConv.Conv(src, dst_start, dst_end);
            }
            else if (color_type == COLOR_TYPE_GRAYSCALE && bit_depth == 8 && !has_single_transparent_color)
            {
                blit_funct(src, dst_start, dst_end);
            }
            else if (color_type == COLOR_TYPE_RGB && bit_depth == 8 && !has_single_transparent_color)
            {
                blit_funct(src, dst_start, dst_end);
                // The RGB blit already wrote the channels in output order.
                byteswap = false;
            }
            else if (color_type == COLOR_TYPE_GRAYSCALE_WITH_ALPHA && bit_depth == 8)
            {
                blit_funct(src, dst_start, dst_end);
            }
            else if (color_type == COLOR_TYPE_RGB_WITH_ALPHA && bit_depth == 8)
            {
                blit_funct(src, dst_start, dst_end);
            }
            else if (color_type == COLOR_TYPE_PALETTE && bit_depth == 8)
            {
                // Palette entries are already in output order with final alpha, possibly
                // premultiplied, so each pixel is a four-byte copy, with alpha moved to the front
                // for ARGB.
                buffer_t dest = new buffer_t (dst_start);

                while (dest < dst_end)
                {
                    buffer_t palette_ptr = new buffer_t (palette);  
                    // Each source byte is an index times four bytes per entry.
                    palette_ptr += ((uint)(src[0] * 4));
                    src += 1;

                    if (alpha_first)
                    {
                        dest[0] = palette_ptr[3];
                        dest += 1;
                    }

                    dest[0] = palette_ptr[0];
                    dest += 1;
                    palette_ptr += (1);


                    dest[0] = palette_ptr[0];
                    dest += 1;
                    palette_ptr += (1);

                    dest[0] = palette_ptr[0];
                    dest += 1;
                    palette_ptr += (1);

                    if (!alpha_first)
                    {
                        dest[0] = palette_ptr[0];
                        dest += 1;
                    }
                    palette_ptr += (1);
                }
            }

            else
            {
                // max_sample is the largest sample value at this depth. cur_bit is the shift of
                // the first packed sample in a byte, for example 6 for 2-bit samples.
                int max_sample = (1 << bit_depth) - 1;
                int cur_bit = 8 - bit_depth;

                int single_transparent_color_key_0 = single_transparent_color_key[0];
                int single_transparent_color_key_1 = single_transparent_color_key[1];
                int single_transparent_color_key_2 = single_transparent_color_key[2];

                // For depths up to 8, the keys are masked and scaled the same way as samples, so
                // they compare with the decoded 8-bit values. For example, a 2-bit key of 2
                // becomes 2 * 85 = 170.
                if (bit_depth <= 8) 
                {
                    single_transparent_color_key_0 = (single_transparent_color_key_0 & max_sample) * (255 / max_sample);
                    single_transparent_color_key_1 = (single_transparent_color_key_1 & max_sample) * (255 / max_sample);
                    single_transparent_color_key_2 = (single_transparent_color_key_2 & max_sample) * (255 / max_sample);
                }

                buffer_t dest = new buffer_t( dst_start);
                while (dest < dst_end)
                {
                    int r = 0;
                    int g = 0;
                    int b = 0;


                    // Opaque unless changed. On 8-bit and lower paths, the byte cast keeps the low
                    // eight bits, which give 255. On 16-bit paths it is scaled down to 255 with
                    // the colors.
                    int a = 65535;

                    if (bit_depth < 8)
                    {
                        // Samples are read from the high bits down. For 4-bit samples, cur_bit
                        // goes 4 then 0, and when it drops to -4 it is reset and src moves to the
                        // next byte.
                        if (cur_bit < 0)
                        {
                            cur_bit = 8 - bit_depth;
                            src++;
                        }

                        // Low-depth gray is widened by multiplying with 255 / max_sample, so that
                        // with 2-bit samples, 0 to 3 become 0, 85, 170 and 255.
                        int sample = (src[0] >> cur_bit) & max_sample;

                        if (color_type == COLOR_TYPE_GRAYSCALE)
                        {
                            int value2 = sample * (255 / max_sample);
                            b = value2;
                            g = value2;

                            r = value2;
                        }
                        else
                        {
                            // Low-depth palette pixels read the stored entry, whose bytes are
                            // already in output order and hold the tRNS alpha.
                            buffer_t entry = new buffer_t( palette);
                            entry += ((uint)(sample * 4));

                            r = entry[0];
                            entry += 1;

                            g = entry[0];
                            entry += (1);

                            b = entry[0];
                            entry += (1);

                            a = entry[0];
                            entry += (1);
                        }

                        cur_bit -= bit_depth;
                    } 
                    else if (bit_depth == 8)
                    {
                        // This branch leaves the 8-bit color-keyed gray and RGB rows, which skip
                        // the fast path because of the key.
                        if (color_type == COLOR_TYPE_GRAYSCALE)
                        {
                            byte value2 = src[0];

                            b = value2;
                            g = value2;
                            r = value2;

                            src += 1;
                        }
                        else if (color_type == COLOR_TYPE_RGB)
                        {

                            r = src[0];
                            src += 1;

                            g = src[0];
                            src += 1;

                            b = src[0];
                            src += 1;
                        }
                    }
                    else if (bit_depth == 16)
                    {
                        if (color_type == COLOR_TYPE_GRAYSCALE) 
                        {
                            // 16-bit samples are big-endian, and the key test below compares them
                            // at full 16-bit precision.
                            int value2 = buffer_t.readBE16(src);
                            b = value2;
                            g = value2;
                            r = value2;
                            src += 2;
                        }
                        else if (color_type == COLOR_TYPE_GRAYSCALE_WITH_ALPHA) 
                        {
                            int value2 = buffer_t.readBE16(src);

                            b = value2;
                            g = value2;
                            r = value2;
                            a = buffer_t.readBE16(src + 2);
                            src += 4;
                        } 
                        else if (color_type == COLOR_TYPE_RGB) 
                        {
                            r = buffer_t.readBE16(src);
                            g = buffer_t.readBE16(src + 2);

                            b = buffer_t.readBE16(src + 4);

                            src += 6;
                        }
                        else if (color_type == COLOR_TYPE_RGB_WITH_ALPHA) 
                        {
                            r = buffer_t.readBE16(src);
                            g = buffer_t.readBE16(src + 2);

                            b = buffer_t.readBE16(src + 4);

                            a = buffer_t.readBE16(src + 6);

                            src += 8;
                        }
                    }

                    // Color-key match. With premultiplied output the colors are also cleared, the
                    // same result that premultiply gives for alpha 0.
                    if (has_single_transparent_color && r == single_transparent_color_key_0 && g == single_transparent_color_key_1 && b == single_transparent_color_key_2)
                    {
                        a = 0;

                        if (dst_is_premultiplied)
                        {
                            int t = 0;
                            g = t;
                            b = t; 
                            r = t;
                        }
                    }

                    // Rounds 16-bit values to 8 bits. For example, 65535 gives 255, 32768 gives
                    // 128 and 0 gives 0.
                    if (bit_depth == 16) 
                    {
                        r = (r * 255 + 32895) >> 16;
                        g = (g * 255 + 32895) >> 16;

                        b = (b * 255 + 32895) >> 16;

                        a = (a * 255 + 32895) >> 16;
                    }


                    if (alpha_first)
                    {
                        dest[0] = (byte)(a);
                        dest += 1;
                    }

                    // This path writes red and blue in swapped positions itself, which is why
                    // byteswap is cleared after the loop.
                    if (should_byteswap) 
                    {
                        dest[0] = (byte)(b);
                        dest += 1;

                        dest[0] = (byte)(g);
                        dest += 1;

                        dest[0] = (byte)(r);
                        dest += 1;

                        if (!alpha_first)
                        {
                            dest[0] = (byte)(a);
                            dest += 1;
                        }
                    } 
                    else 
                    {
                        dest[0] = (byte)(r);
                        dest += 1;

                        dest[0] = (byte)(g);
                        dest += 1;

                        dest[0] = (byte)(b);

                        dest += 1;
                        if (!alpha_first)
                        {
                            dest[0] = (byte)(a);
                            dest += 1;
                        }
                    }
                }


                // The swap is already done. The premultiply checks below still run for rows with
                // full alpha, such as 16-bit RGBA.
                byteswap = false;
            }

            // Swaps the bytes at positions 0 and 2 of each pixel. Where source and output
            // premultiplication differ, the conversion happens in the same pass.
            if (byteswap) 
            {
                if (has_full_alpha && src_is_premultiplied && !dst_is_premultiplied) 
                {
                    for (buffer_t dest = new buffer_t( dst_start); dest < dst_end; dest +=(4)) 
                    {
                        byte temp = dest[0];
                        dest[0] = dest[2];
                        dest[2] = temp;
                        unpremultiply(dest);
                    }
                }
                else if (has_full_alpha && !src_is_premultiplied && dst_is_premultiplied) 
                {
                    for (buffer_t dest = new buffer_t( dst_start); dest < dst_end; dest +=(4)) 
                    {
                        byte temp = dest[0];
                        dest[0] = dest[2];
                        dest[2] = (temp);
                        premultiply(dest);
                    }
                }
                else 
                {
                    for (buffer_t dest = new buffer_t( dst_start); dest < dst_end; dest += 4) 
                    {
                        byte temp = dest[0];
                        dest[0] = dest[2];
                        dest[2] = temp;
                    }
                }
            }
            else if (has_full_alpha) 
            {
                // Only sources with their own alpha samples are converted here. Palette alpha was
                // already premultiplied in read_transparency.
                if (src_is_premultiplied && !dst_is_premultiplied) 
                {
                    for (buffer_t dest = new buffer_t( dst_start); dest < dst_end; dest += 4)
                    {
                        unpremultiply(dest);
                    }
                } 
                    else if (!src_is_premultiplied && dst_is_premultiplied) 
                {
                    for (buffer_t dest = new buffer_t( dst_start); dest < dst_end; dest += 4)
                    {
                        premultiply(dest);
                    }
                }
            }

            // Scatters the staged row of an early interlace pass into image.data at that pass's
            // starting row and column, one pixel every col_increment columns.
            if (interlace_method == 1 && interlace_pass < 7) 
            {
                int interlace_pass_1 = interlace_pass;

                uint scanline_1 = scanline;

                // Indexed by pass number 1 to 7, with index 0 unused. start_row already includes
                // the current scanline, so pass 3, row 2 starts at image row 4 + 2 * 8 = 20.
                uint[] start_col = { 0, 0, 4, 0, 2,  0, 1, 0 };
                uint[] col_increment = { 0, 8, 8, 4, 4, 2, 2, 1 };
                uint[] start_row = { 0, (uint)(scanline_1 * 8), (uint)(scanline_1 * 8 + 0), (uint)(4 + scanline_1 * 8), (uint)(scanline_1 * 4 + 0), (uint)(2 + scanline_1 * 4), (uint)(scanline_1 * 2 + 0), (uint)(1 + scanline_1 * 2) };

                // Bytes to skip after each pixel written. For example, pass 1 moves 8 pixels, so
                // it skips 4 * 7 = 28 bytes after each 4-byte pixel.
                uint spc = 4 * (col_increment[interlace_pass_1] - 1);
                uint sc = start_col[interlace_pass_1]; 

                uint sr = start_row[interlace_pass_1]; 
                // Applies the same vertical flip used for non-interlaced rows.
                if (flip_y)
                {
                    sr = (uint)image.height - sr - 1;
                }


                // The staged row is read back from its start.
                src = (dst_start);

                buffer_t pStop = new buffer_t(dst_end);
                buffer_t dest = new buffer_t(image.data);
                // Start byte is the row offset plus the starting column times four bytes per
                // pixel.
                dest = dest + (sr * dest_scanline_bytes + sc * 4);
             
                while (src < (pStop)) 
                {
                    dest[0] = src[0];
                    dest += 1;
                    src += 1;

                    dest[0] = src[0];
                    dest += 1;
                    src += 1;

                    dest[0] = src[0];
                    dest += 1;
                    src += 1;

                    dest[0] = src[0];
                    dest += 1;
                    src += 1;

                    dest = dest + ( spc );
                

                }
            }

            return true;
        }

        /// <summary>
        /// Reverses a PNG row filter in place over length bytes, which excludes the filter byte.
        /// bpp is the byte distance to the pixel on the left. Bytes before the first bpp count as
        /// zero on the left, and prev must be all zero for a pass's first row. All sums wrap modulo
        /// 256 through the byte cast.
        /// </summary>
        static void decode_filter(buffer_t curr, buffer_t prev, uint length, filter_type filter, int bpp)
        {

            switch (filter) 
            {
                case png_decoder.filter_type.FILTER_NONE: break;

                case png_decoder.filter_type.FILTER_SUB: 
                    // Sub adds the byte one pixel to the left. The first bpp bytes have nothing to
                    // their left and stay unchanged.
                    for (int i = bpp; i < length; i++) 
                    {
                        curr[i] = (byte)(curr[i] + curr[i - bpp]);
                    }
                    break;

                case png_decoder.filter_type.FILTER_UP: 
                    for (int i = 0; i < length; i++) 
                    {
                        curr[i] = (byte)(curr[i] + prev[i]);
                    }
                    break;

                // Average adds the floor of the mean of the left and upper bytes. For the first
                // bpp bytes the left value counts as zero, so prev is just halved.
                case png_decoder.filter_type.FILTER_AVG: 
                    for (int i = 0; i < bpp; i++) 
                    {
                        curr[i] = (byte)(curr[i] + prev[i] / 2);
                    }
                    for (int i = bpp; i < length; i++) 
                    {
                        curr[i] = (byte)(curr[i] + (curr[i - bpp] + prev[i]) / 2);
                    }
                    break;
                // Paeth predicts from the left, upper and upper-left bytes. With the left and
                // upper-left bytes taken as zero for the first bpp bytes, the prediction reduces
                // to the upper byte.
                case png_decoder.filter_type.FILTER_PAETH: 
                    for (int i = 0; i < bpp; i++) 
                    {
                        curr[i] = (byte)(curr[i] + prev[i]);
                    }
                    for (int i = bpp; i < length; i++) 
                    {
                        curr[i] = (byte)(curr[i] + BitUtil.paeth_predictor(curr[i - bpp], prev[i], prev[i - bpp]));
                    }
                    break;
            }
        }

       
    }
}
