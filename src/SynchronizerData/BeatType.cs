/*
 * Combinable beat flags with None as zero; for example, OnBeat | DownBeat gives 0xA.
 */
using System;

namespace SynchronizerData {
	[Flags]
	public enum BeatType {
		None = 0x0,
		OffBeat = 0x1,
		OnBeat = 0x2,
		UpBeat = 0x4,
		DownBeat = 0x8,
	}
}
