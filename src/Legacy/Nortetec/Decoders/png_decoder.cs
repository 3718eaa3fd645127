/*
 * Holds the state of a PNG decoder as plain fields. It keeps the source and its read and seek
 * callbacks, the requested output format and options, and the deflate state and scanline buffers
 * used while rows are decompressed. It also stores header values, the palette and transparency
 * key, and ok_memory_source, a buffer paired with a count of bytes left.
 */
namespace Legacy.Nortetec.Decoders {

	internal class png_decoder {
		public global::Nortetec.ok_image image;
	    public ok_memory_source reader_data;
	    public ok_read_func read_func;
	    public ok_seek_func seek_func;
	    
	    public global::Nortetec.ok_color_format color_format;
	    public bool flip_y;
	    public bool info_only;
	    
	    // Used by deflate
	    public ok_inflater inflater;
	    public int inflater_bytes_read;
	    public buffer_t inflate_buffer;    // Used by Inflater to capture decompressed data from the internal ring buffer
	    public buffer_t curr_scanline;
	    public buffer_t prev_scanline;
	    public uint scanline;
	    public byte interlace_pass;
	    public bool ready_for_next_interlace_pass;
	    public byte[] temp_data_row;
	
	    // Used to store ended state of decoding
	    public bool decoding_completed;
	
	    public byte bit_depth;
	    public byte color_type;
	    public byte interlace_method;
	
	    public byte[] palette = new byte[1024];
	    public uint palette_length;
	    public bool has_single_transparent_color;
	    /// <summary>
	    /// Three ushort slots for the transparent color key; meaningful together with
	    /// has_single_transparent_color.
	    /// </summary>
	    public ushort[] single_transparent_color_key = new ushort[3];
	    public bool is_ios_format;
	}
	
	internal class ok_memory_source {
		public buffer_t buffer;
		/// <summary>
		/// Counts the bytes of buffer not yet consumed.
		/// </summary>
		public int remaining_bytes;
	}
}
