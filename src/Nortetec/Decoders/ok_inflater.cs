/*
 * Decodes DEFLATE data, with or without its zlib wrapper, in pieces. ok_inflater_set_input hands
 * over the next span of input, ok_inflater_inflate returns decoded bytes, and
 * ok_inflater_needs_input tells the caller when to supply more. Inflate first drains bytes already
 * waiting in the ring buffer, then calls decode_some. That runs step, a state machine over
 * inflater_state, until enough output is buffered or input runs out. ok_memory_source is a
 * separate byte reader offering read and seek.
 */
using Nortetec.Util;

namespace Nortetec.Decoders
{
    /// <summary>
    /// A block's path: the header states, then COMPRESSED_BLOCK and DISTANCE alternating until the
    /// end-of-block code returns to READY_FOR_NEXT_BLOCK.
    /// </summary>
    enum inflater_state
    {
        /// <summary>
        /// The first state unless nowrap; it reads the two zlib header bytes.
        /// </summary>
        STATE_READY_FOR_HEAD,
        STATE_READY_FOR_NEXT_BLOCK,
        STATE_READING_STORED_BLOCK_HEADER,
        STATE_READING_STORED_BLOCK,
        STATE_READING_DYNAMIC_BLOCK_HEADER,
        STATE_READING_DYNAMIC_CODE_LENGTHS,
        STATE_READING_DYNAMIC_TREES,
        STATE_READING_COMPRESSED_BLOCK,
        /// <summary>
        /// A match length is in state_literal, and its distance code comes next.
        /// </summary>
        STATE_READING_DISTANCE,
        /// <summary>
        /// Only reached when nowrap is false.
        /// </summary>
        STATE_READING_TRAILER,
        /// <summary>
        /// DONE and ERROR fall to step's default, which returns false.
        /// </summary>
        STATE_DONE,
        STATE_ERROR
    };

    /// <summary>
    /// The PNG data source: a byte array read from the front.
    /// </summary>
    internal class ok_memory_source
    {
        public buffer_t buffer;
        public int remaining_bytes;

        /// <summary>
        /// Copies the next bytes into buffer and returns how many were copied.
        /// </summary>
        public int read(buffer_t dst, int count)
        {
            // n is the smaller of count and remaining_bytes, so a read near the end returns a
            // short count and at zero returns 0.
            int n = count < remaining_bytes ? count : remaining_bytes;
            for (int i = 0; i < n; i++)
                dst[i] = buffer[i];
            buffer.Add((uint)n);
            remaining_bytes -= n;
            return n;
        }

        /// <summary>
        /// Skips count bytes; 0 on success, -1 when fewer remain.
        /// </summary>
        public int seek(uint count)
        {
            // When asked past the end, the remaining bytes are still skipped and the source is
            // left empty before -1 is returned.
            if (count > remaining_bytes)
            {
                buffer.Add((uint)remaining_bytes);
                remaining_bytes = 0;
                return -1;
            }
            buffer.Add(count);
            remaining_bytes -= (int)count;
            return 0;
        }
    }

    /// <summary>
    /// Incremental DEFLATE decoder (RFC 1951) with the zlib wrapper (RFC 1950) unless nowrap. Input is
    /// given in pieces; output goes through a 64 KiB ring buffer that also keeps the 32 KiB window.
    /// Each step consumes its bits only when all of them are there, so decoding can stop and resume
    /// anywhere.
    /// </summary>
    internal class ok_inflater
    {
        /// <summary>
        /// One more than the 288 literal/length symbols; tree_codes is sized from it.
        /// </summary>
        public const int MAX_NUM_CODES = 288 + 1;
        const int BUFFER_SIZE = 65536;
        /// <summary>
        /// The longest copy one step can write, used by decode_some to keep headroom in the ring
        /// buffer.
        /// </summary>
        const int MAX_MATCH = 258;

        /// <summary>
        /// Indexed by length symbol minus 257. The length is the base plus a number read from as
        /// many extra bits as LENGTH_EXTRA gives: symbol 265 has base 11 and 1 extra bit, so 11 or
        /// 12.
        /// </summary>
        static readonly int[] LENGTH_BASE = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };
        static readonly int[] LENGTH_EXTRA = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };
        /// <summary>
        /// Indexed by distance symbol: symbol 4 has base 5 and 1 extra bit, so a distance of 5 or
        /// 6.
        /// </summary>
        static readonly int[] DISTANCE_BASE = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };
        static readonly int[] DISTANCE_EXTRA = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };
        /// <summary>
        /// The order in which the 19 code-length-code lengths arrive in a dynamic block header.
        /// </summary>
        static readonly int[] CODE_LENGTH_ORDER = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

        public bool nowrap;
        public buffer_t input;
        public buffer_t input_end;
        /// <summary>
        /// Bits not yet consumed, the next one lowest. 64 bits hold the longest step (a distance code
        /// and its extra bits) even when the buffer is refilled a byte at a time.
        /// </summary>
        public ulong input_buffer;
        public int input_buffer_bits;
        /// <summary>
        /// It starts true, so ok_inflater_needs_input reports true before the first set_input.
        /// </summary>
        bool stalled = true;

        public buffer_t buffer = new buffer_t(BUFFER_SIZE);
        /// <summary>
        /// As ushorts, these positions wrap at 65536, the same as BUFFER_SIZE, so indexing with
        /// them needs no modulo.
        /// </summary>
        public ushort buffer_start_pos;
        public ushort buffer_end_pos;

        public bool final_block;
        public inflater_state state;

        /// <summary>
        /// Stored bytes left in a stored block, or code lengths read so far while building trees.
        /// </summary>
        public int state_count;
        /// <summary>
        /// The match length, kept between the length state and the distance state.
        /// </summary>
        public int state_literal;
        public int state_distance;

        public int num_literal_codes;
        public int num_distance_codes;
        public int num_code_length_codes;

        public huffman_tree code_length_huffman = new huffman_tree();
        /// <summary>
        /// Literal and distance code lengths in one run, since a repeat may cross from one to the
        /// other.
        /// </summary>
        public byte[] tree_codes = new byte[MAX_NUM_CODES + 32];
        public huffman_tree literal_huffman = new huffman_tree();
        public huffman_tree distance_huffman = new huffman_tree();
        public huffman_tree fixed_literal_huffman = new huffman_tree();
        public huffman_tree fixed_distance_huffman = new huffman_tree();
        /// <summary>
        /// These point at either the fixed trees or the ones just built from a dynamic header.
        /// </summary>
        huffman_tree current_literal;
        huffman_tree current_distance;

        /// <summary>
        /// Counts every byte ever output, so a distance reaching before the start of the stream can
        /// be rejected.
        /// </summary>
        long total_out;
        /// <summary>
        /// The running Adler-32 of the output, with a starting at 1 and b at 0, checked against the
        /// zlib trailer.
        /// </summary>
        uint adler_a = 1;
        uint adler_b;

        public ok_inflater(bool nowrap)
        {
            this.nowrap = nowrap;
            state = nowrap ? inflater_state.STATE_READY_FOR_NEXT_BLOCK : inflater_state.STATE_READY_FOR_HEAD;

            // These are the fixed literal/length code lengths: 8 bits for 0–143, 9 for 144–255, 7
            // for 256–279 and 8 for 280–287.
            byte[] lengths = new byte[288];
            for (int i = 0; i < 288; i++)
                lengths[i] = (byte)(i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8);
            huffman_tree.make_huffman_tree_from_array(fixed_literal_huffman, lengths, 288);
            // The fixed distance tree reuses the first 32 entries, all set to 5 bits.
            for (int i = 0; i < 32; i++)
                lengths[i] = 5;
            huffman_tree.make_huffman_tree_from_array(fixed_distance_huffman, lengths, 32);
        }

        /// <summary>
        /// True when all input is used up and decoding stopped for want of more.
        /// </summary>
        public static bool ok_inflater_needs_input(ok_inflater inflater)
        {
            // True only if decoding stalled, has not finished or failed, and no unread input is
            // left.
            return inflater.stalled && inflater.state != inflater_state.STATE_DONE && inflater.state != inflater_state.STATE_ERROR
                && (inflater.input == null || !(inflater.input < inflater.input_end));
        }

        public static void ok_inflater_set_input(ok_inflater inflater, buffer_t buffer, uint length)
        {
            inflater.input = new buffer_t(buffer);
            inflater.input_end = buffer + length;
            // Cleared so that needs_input stays false until decoding stalls again.
            inflater.stalled = false;
        }

        /// <summary>
        /// Writes up to length bytes to dst and returns how many, or -1 on a corrupt stream or when
        /// more is asked of a stream that has ended.
        /// </summary>
        public int ok_inflater_inflate(buffer_t dst, uint length)
        {
            int written = 0;
            while (written < length)
            {
                // The ushort cast handles wrap: end 5 and start 65530 give (ushort)(-65525), which
                // is 11 bytes pending.
                int pending = (ushort)(buffer_end_pos - buffer_start_pos);
                if (pending > 0)
                {
                    int n = (int)System.Math.Min((long)pending, length - written);
                    for (int i = 0; i < n; i++)
                        dst[written + i] = buffer[(ushort)(buffer_start_pos + i)];
                    buffer_start_pos = (ushort)(buffer_start_pos + n);
                    written += n;
                    continue;
                }
                if (state == inflater_state.STATE_ERROR)
                    return -1;
                if (state == inflater_state.STATE_DONE)
                    return written > 0 ? written : -1;
                if (!decode_some(length - (uint)written))
                    break;
            }
            // Reached when decode_some makes no progress: the bytes written in this call are
            // returned, and -1 only for an error with none written.
            return state == inflater_state.STATE_ERROR && written == 0 ? -1 : written;
        }

        void fill_bits()
        {
            // Adds a byte only while at most 56 bits are held, so the accumulator never passes 64
            // bits.
            while (input_buffer_bits <= 56 && input != null && input < input_end)
            {
                input_buffer |= (ulong)input[0] << input_buffer_bits;
                input_buffer_bits += 8;
                input++;
            }
        }

        bool has_bits(int count)
        {
            fill_bits();
            if (input_buffer_bits >= count)
                return true;
            // Nothing is consumed when bits are short, so the same step can run again unchanged
            // once more input arrives.
            stalled = true;
            return false;
        }

        int peek_bits(int count)
        {
            // Bits are read lowest first, the order DEFLATE packs them.
            return (int)(input_buffer & ((1UL << count) - 1));
        }

        void skip_bits(int count)
        {
            input_buffer >>= count;
            input_buffer_bits -= count;
        }

        /// <summary>
        /// Peeks the next code of tree: its symbol (code_bits long, not yet consumed), or -1 when
        /// its bits are not there yet, -2 for an invalid code.
        /// </summary>
        int decode(huffman_tree tree, out int code_bits)
        {
            code_bits = 0;
            fill_bits();
            int available = input_buffer_bits;
            if (available <= 0)
                return -1;
            // The next bit_mask bits index the table. entry >> 9 is taken as the code's length and
            // entry & 0x1ff as its symbol.
            int entry = tree.lookup_table[(int)input_buffer & tree.bit_mask];
            code_bits = entry >> 9;
            if (code_bits == 0)
                return available >= tree.bits ? -2 : -1;
            if (code_bits > available)
                return -1;
            return entry & 0x1ff;
        }

        void output(byte b)
        {
            buffer[buffer_end_pos] = b;
            buffer_end_pos++;
            total_out++;
            // 65521 is the Adler-32 modulus; a and b are updated per byte so the trailer check
            // needs no second pass.
            adler_a = (adler_a + b) % 65521;
            adler_b = (adler_b + adler_a) % 65521;
        }

        bool fail(string message)
        {
            UnityEngine.Debug.LogError("Inflater: " + message);
            state = inflater_state.STATE_ERROR;
            return false;
        }

        /// <summary>
        /// Runs the state machine until wanted bytes are buffered, the ring buffer is nearly full, or
        /// it must wait for input. False when nothing more can be done now.
        /// </summary>
        bool decode_some(uint wanted)
        {
            // Output already pending at entry does not count as progress when step fails.
            int start = (ushort)(buffer_end_pos - buffer_start_pos);
            while (true)
            {
                int pending = (ushort)(buffer_end_pos - buffer_start_pos);
                // Stopping above 65536 − 2·258 = 65020 pending bytes leaves room for a full match
                // without overwriting bytes not yet handed out.
                if (pending >= wanted || pending > BUFFER_SIZE - 2 * MAX_MATCH)
                    return true;
                // It returns true if this call added output, even if step then stalled or failed.
                if (!step())
                    return (ushort)(buffer_end_pos - buffer_start_pos) > start || state == inflater_state.STATE_DONE;
                if (state == inflater_state.STATE_DONE)
                    return true;
            }
        }

        bool step()
        {
            switch (state)
            {
                case inflater_state.STATE_READY_FOR_HEAD:
                    {
                        if (!has_bits(16))
                            return false;
                        int cmf = peek_bits(8), flg = (int)(input_buffer >> 8) & 0xff;
                        // Requires method 8 (deflate), a window field of at most 7, header bytes
                        // that are a multiple of 31 as a 16-bit number, and the preset-dictionary
                        // bit clear. For example, 0x78 0x9C gives 30876, which is 31 × 996.
                        if ((cmf & 0x0f) != 8 || (cmf >> 4) > 7 || (cmf * 256 + flg) % 31 != 0 || (flg & 0x20) != 0)
                            return fail("Invalid zlib header");
                        skip_bits(16);
                        state = inflater_state.STATE_READY_FOR_NEXT_BLOCK;
                        return true;
                    }
                case inflater_state.STATE_READY_FOR_NEXT_BLOCK:
                    {
                        if (final_block)
                        {
                            // Bits were loaded whole bytes at a time, so dropping
                            // input_buffer_bits % 8 aligns to the next byte boundary.
                            skip_bits(input_buffer_bits % 8);
                            state = nowrap ? inflater_state.STATE_DONE : inflater_state.STATE_READING_TRAILER;
                            return true;
                        }
                        if (!has_bits(3))
                            return false;
                        // The lowest bit is BFINAL, and the next two bits are the block type.
                        final_block = peek_bits(1) == 1;
                        int type = (peek_bits(3) >> 1);
                        skip_bits(3);
                        if (type == 0)
                        {
                            // Stored data starts on a byte boundary.
                            skip_bits(input_buffer_bits % 8);
                            state = inflater_state.STATE_READING_STORED_BLOCK_HEADER;
                        }
                        else if (type == 1)
                        {
                            current_literal = fixed_literal_huffman;
                            current_distance = fixed_distance_huffman;
                            state = inflater_state.STATE_READING_COMPRESSED_BLOCK;
                        }
                        else if (type == 2)
                            state = inflater_state.STATE_READING_DYNAMIC_BLOCK_HEADER;
                        else
                            return fail("Invalid block type");
                        return true;
                    }
                case inflater_state.STATE_READING_STORED_BLOCK_HEADER:
                    {
                        if (!has_bits(32))
                            return false;
                        int len = peek_bits(16), nlen = (int)(input_buffer >> 16) & 0xffff;
                        // NLEN must be the one's complement of LEN.
                        if ((len ^ 0xffff) != nlen)
                            return fail("Invalid stored block length");
                        skip_bits(32);
                        state_count = len;
                        state = inflater_state.STATE_READING_STORED_BLOCK;
                        return true;
                    }
                case inflater_state.STATE_READING_STORED_BLOCK:
                    {
                        if (state_count == 0)
                        {
                            state = inflater_state.STATE_READY_FOR_NEXT_BLOCK;
                            return true;
                        }
                        if (!has_bits(8))
                            return false;
                        // Stored data is copied one byte per step, so each byte waits only for its
                        // own 8 bits.
                        output((byte)peek_bits(8));
                        skip_bits(8);
                        state_count--;
                        return true;
                    }
                case inflater_state.STATE_READING_DYNAMIC_BLOCK_HEADER:
                    {
                        // HLIT (5 bits, +257), HDIST (5 bits, +1) and HCLEN (4 bits, +4) make 14
                        // bits.
                        if (!has_bits(14))
                            return false;
                        num_literal_codes = peek_bits(5) + 257;
                        num_distance_codes = ((int)(input_buffer >> 5) & 0x1f) + 1;
                        num_code_length_codes = ((int)(input_buffer >> 10) & 0xf) + 4;
                        skip_bits(14);
                        if (num_literal_codes > 286 || num_distance_codes > 30)
                            return fail("Invalid dynamic block header");
                        // Cleared because code-length codes not sent in the header must have
                        // length 0.
                        for (int i = 0; i < 19; i++)
                            tree_codes[i] = 0;
                        state_count = 0;
                        state = inflater_state.STATE_READING_DYNAMIC_CODE_LENGTHS;
                        return true;
                    }
                case inflater_state.STATE_READING_DYNAMIC_CODE_LENGTHS:
                    {
                        if (state_count == num_code_length_codes)
                        {
                            byte[] lengths = new byte[19];
                            // Lengths arrive in CODE_LENGTH_ORDER, so tree_codes[0] belongs to
                            // symbol 16.
                            for (int i = 0; i < 19; i++)
                                lengths[CODE_LENGTH_ORDER[i]] = tree_codes[i];
                            huffman_tree.make_huffman_tree_from_array(code_length_huffman, lengths, 19);
                            state_count = 0;
                            state = inflater_state.STATE_READING_DYNAMIC_TREES;
                            return true;
                        }
                        if (!has_bits(3))
                            return false;
                        tree_codes[state_count++] = (byte)peek_bits(3);
                        skip_bits(3);
                        return true;
                    }
                case inflater_state.STATE_READING_DYNAMIC_TREES:
                    return read_tree_code();
                case inflater_state.STATE_READING_COMPRESSED_BLOCK:
                    return read_literal();
                case inflater_state.STATE_READING_DISTANCE:
                    return read_distance();
                case inflater_state.STATE_READING_TRAILER:
                    {
                        if (!has_bits(32))
                            return false;
                        uint stored = 0;
                        for (int i = 0; i < 4; i++)
                            stored = (stored << 8) | (uint)((input_buffer >> (8 * i)) & 0xff);
                        skip_bits(32);
                        if (stored != ((adler_b << 16) | adler_a))
                            return fail("Invalid Adler-32 checksum");
                        state = inflater_state.STATE_DONE;
                        return true;
                    }
                default:
                    return false;
            }
        }

        bool read_tree_code()
        {
            int total = num_literal_codes + num_distance_codes;
            // Once all literal and distance lengths are read, they are split at num_literal_codes
            // into the two trees.
            if (state_count == total)
            {
                // The end-of-block symbol 256 must have a code, or the block could never end.
                if (tree_codes[256] == 0)
                    return fail("Missing end-of-block code");
                huffman_tree.make_huffman_tree_from_array(literal_huffman, tree_codes, num_literal_codes);
                byte[] distances = new byte[num_distance_codes];
                System.Array.Copy(tree_codes, num_literal_codes, distances, 0, num_distance_codes);
                huffman_tree.make_huffman_tree_from_array(distance_huffman, distances, num_distance_codes);
                current_literal = literal_huffman;
                current_distance = distance_huffman;
                state = inflater_state.STATE_READING_COMPRESSED_BLOCK;
                return true;
            }
            int code_bits;
            int symbol = decode(code_length_huffman, out code_bits);
            if (symbol == -2)
                return fail("Invalid code length code");
            if (symbol < 0)
                return stall();
            if (symbol < 16)
            {
                skip_bits(code_bits);
                tree_codes[state_count++] = (byte)symbol;
                return true;
            }
            // Symbol 16 repeats the previous length 3–6 times with 2 extra bits, 17 writes 3–10
            // zeros with 3, and 18 writes 11–138 zeros with 7. For example, 18 with extra bits 127
            // gives 138 zeros.
            int extra = symbol == 16 ? 2 : symbol == 17 ? 3 : 7;
            // The code and its extra bits are consumed together only when both are present.
            if (!has_bits(code_bits + extra))
                return false;
            int repeat = (int)(input_buffer >> code_bits) & ((1 << extra) - 1);
            repeat += symbol == 18 ? 11 : 3;
            if (symbol == 16 && state_count == 0)
                return fail("Repeat with no previous length");
            if (state_count + repeat > total)
                return fail("Too many code lengths");
            byte value = symbol == 16 ? tree_codes[state_count - 1] : (byte)0;
            skip_bits(code_bits + extra);
            for (int i = 0; i < repeat; i++)
                tree_codes[state_count++] = value;
            return true;
        }

        bool read_literal()
        {
            int code_bits;
            int symbol = decode(current_literal, out code_bits);
            // Symbols 286 and 287 exist in the fixed tree but are not valid.
            if (symbol == -2 || symbol > 285)
                return fail("Invalid literal/length code");
            if (symbol < 0)
                return stall();
            if (symbol < 256)
            {
                skip_bits(code_bits);
                output((byte)symbol);
                return true;
            }
            if (symbol == 256)
            {
                skip_bits(code_bits);
                state = inflater_state.STATE_READY_FOR_NEXT_BLOCK;
                return true;
            }
            // Here symbol is a length code, 257–285.
            int extra = LENGTH_EXTRA[symbol - 257];
            if (!has_bits(code_bits + extra))
                return false;
            state_literal = LENGTH_BASE[symbol - 257] + ((int)(input_buffer >> code_bits) & ((1 << extra) - 1));
            skip_bits(code_bits + extra);
            state = inflater_state.STATE_READING_DISTANCE;
            return true;
        }

        bool read_distance()
        {
            int code_bits;
            int symbol = decode(current_distance, out code_bits);
            // Symbols 30 and 31 exist in the fixed tree but are not valid.
            if (symbol == -2 || symbol >= 30)
                return fail("Invalid distance code");
            if (symbol < 0)
                return stall();
            int extra = DISTANCE_EXTRA[symbol];
            if (!has_bits(code_bits + extra))
                return false;
            state_distance = DISTANCE_BASE[symbol] + (int)((input_buffer >> code_bits) & ((1UL << extra) - 1));
            skip_bits(code_bits + extra);
            // The distance must reach back no further than the first byte ever output.
            if (state_distance > total_out)
                return fail("Distance too far back");
            // Each output advances buffer_end_pos, so overlapping copies repeat: distance 1 with
            // length 5 writes the last byte five more times.
            for (int i = 0; i < state_literal; i++)
                output(buffer[(ushort)(buffer_end_pos - state_distance)]);
            state = inflater_state.STATE_READING_COMPRESSED_BLOCK;
            return true;
        }

        bool stall()
        {
            // Unlike has_bits, this is reached after decode has already peeked. It marks the stall
            // so needs_input can report it.
            stalled = true;
            return false;
        }
    }
}
