/*
 * Beat lengths numbered 1 to 10 in order, each plain length followed by its dotted form, with None
 * as zero.
 */
namespace SynchronizerData {
	public enum BeatValue {
		None = 0x0,
		SixteenthBeat = 0x1,
		SixteenthDottedBeat = 0x2,
		EighthBeat = 0x3,
		EighthDottedBeat = 0x4,
		QuarterBeat = 0x5,
		QuarterDottedBeat = 0x6,
		HalfBeat = 0x7,
		HalfDottedBeat = 0x8,
		WholeBeat = 0x9,
		WholeDottedBeat = 0xa
	}
}
