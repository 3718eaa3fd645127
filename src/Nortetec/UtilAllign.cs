/*
 * Placement choices; Center has value zero, so it is the enum's default.
 */
namespace Nortetec {
	public enum UtilAllign {Center, Right, Left}
}
