/*
 * Combinable alignment bits; for example, Up | Left gives 0x2 | 0x8 = 0xA.
 */
using System;

namespace Nortetec {
	[Flags]
	public enum GUIAllign {Bottom = 0x1, Up = 0x2, Right = 0x4, Left = 0x8}
}
