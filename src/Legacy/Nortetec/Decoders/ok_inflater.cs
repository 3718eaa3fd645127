/*
 * Holds the working state of an incremental deflate decoder as plain fields. This covers the input
 * range and pending bit reservoir, an output buffer with start and end positions, the current
 * decoder state and counters, and Huffman tables for code lengths, literals and distances. The
 * only member with a body is the state_count accessor.
 */
namespace Legacy.Nortetec.Decoders {
	
	internal class huffman_tree {
		public const int MAX_CODE_LENGTH = 16;
		public int bits;
		public int bit_mask;
		public ushort[] lookup_table = new ushort[32768];
	}
	
	internal class ok_inflater {
		public const int MAX_NUM_CODES = 288 + 1;

		public bool nowrap;
		public buffer_t input;
		public buffer_t input_end;
		public uint input_buffer;
		public int input_buffer_bits;
		
		public buffer_t buffer;
		public ushort buffer_start_pos;
		public ushort buffer_end_pos;
		
		public bool final_block;
		public inflater_state state;
		
		private int _state_count;
		public int state_literal;
		public int state_distance;
		
		public int num_literal_codes;
		public int num_distance_codes;
		public int num_code_length_codes;
		
		public huffman_tree code_length_huffman;
		/// <summary>
		/// One byte per code, sized to MAX_NUM_CODES so any code count up to that bound fits.
		/// </summary>
		public byte[] tree_codes = new byte[MAX_NUM_CODES];
		public int huffman_code;
		public huffman_tree literal_huffman;
		public huffman_tree distance_huffman;
		public huffman_tree fixed_literal_huffman;
		public huffman_tree fixed_distance_huffman;

		public int state_count {
			get { return _state_count; }
			set { _state_count = value; }
		}
	}
}
