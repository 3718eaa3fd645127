/*
 * Builds a single-level decoding table for canonical prefix codes from per-symbol code lengths.
 * Codes are assigned by length and then by symbol, and each is stored at its bit-reversed index,
 * so a decoder can index the table with the next tree.bits input bits read least significant
 * first. Every slot whose low bits match a shorter code then receives a copy of that code's entry.
 */
using UnityEngine;


namespace Nortetec.Decoders
{
    class huffman_tree
    {
        /// <summary>
        /// Code lengths index arrays of this size, so each length must be below 16; the 32768-entry
        /// table holds the largest possible tree.bits of 15.
        /// </summary>
        public const int MAX_CODE_LENGTH = 16;
        const int VALUE_BITS = 9;

        public int bits;
        public int bit_mask;
        public ushort[] lookup_table = new ushort[32768];

        public static bool make_huffman_tree_from_array(huffman_tree tree, byte[] code_length, int length)
        {
            tree.bits = 1;
            int[] bl_count = new int[MAX_CODE_LENGTH];
            for (int i = 0; i < MAX_CODE_LENGTH; ++i)
                bl_count[i] = 0;
            for (int i = 0; i < length; ++i)
                bl_count[code_length[i]]++;

            int[] next_code = new int[MAX_CODE_LENGTH];
            int code = 0;
            for (int i = 1; i < MAX_CODE_LENGTH; ++i)
            {
                code = (code + bl_count[i - 1]) << 1;
                next_code[i] = code;
                if (bl_count[i] > 0)
                    tree.bits = i;
            }

            // tree.bits is the longest code length in use, so the table needs 2^bits entries, and
            // only that many are cleared.
            int size = 1 << tree.bits;
            tree.bit_mask = size - 1;

            Util.MemUtil.memset(tree.lookup_table, 0, (uint)size);

            for (int i = 0; i < length; ++i)
            {
                int len = (int)code_length[i];
                if (len != 0)
                {
                    code = (int)next_code[len];
                    next_code[len]++;

                    // The symbol sits in the low VALUE_BITS bits and the length above them, so a
                    // filled entry is never zero, even for symbol 0; zero marks an empty slot for
                    // the fill loop below.
                    tree.lookup_table[Util.BitUtil.reverse_bits((uint)code, (int)len)] =
                      (ushort)(i | (len << VALUE_BITS));
                }
            }

            // Each empty index i copies the entry at i with its highest set bit cleared, e.g. a
            // 1-bit code at index 1 spreads to 3 (3 & 1), 5 (5 & 3) and then 7 (7 & 3 = 3).
            int level = 1;
            int level_bits = 0;
            int level_add = 0;
            for (int i = 1; i < size; ++i)
            {
                if (i == level)
                {
                    level_add = (1 << level_bits) - 1;
                    ++level_bits;
                    level <<= 1;
                }
                if (tree.lookup_table[(uint)i] == 0)
                    tree.lookup_table[(uint)i] = tree.lookup_table[(uint)(i & level_add)];
            }

            return true;
        }
    }
}
