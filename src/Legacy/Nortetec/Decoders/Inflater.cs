/*
 * States of a stage-by-stage decompressor, plus read and seek callbacks that take their source as
 * the first argument.
 */
namespace Legacy.Nortetec.Decoders
{
	enum inflater_state
	{
		STATE_READY_FOR_HEAD,
		STATE_READY_FOR_NEXT_BLOCK,
		STATE_READING_STORED_BLOCK_HEADER,
		STATE_READING_STORED_BLOCK,
		STATE_READING_DYNAMIC_BLOCK_HEADER,
		STATE_READING_DYNAMIC_CODE_LENGTHS,
		STATE_READING_DYNAMIC_LITERAL_TREE,
		STATE_READING_DYNAMIC_DISTANCE_TREE,
		STATE_READING_DYNAMIC_COMPRESSED_BLOCK,
		STATE_READING_FIXED_COMPRESSED_BLOCK,
		STATE_READING_DYNAMIC_DISTANCE,
		STATE_READING_FIXED_DISTANCE,
		STATE_DONE,
		STATE_ERROR,
		/// <summary>
		/// Implicit values run from 0 to 13, so NUM_STATES equals 14, the count of real states.
		/// </summary>
		NUM_STATES
	};
	internal delegate int ok_read_func(ok_memory_source user_data, buffer_t buffer, int count);
	internal delegate int ok_seek_func(ok_memory_source user_data, uint count);
}
