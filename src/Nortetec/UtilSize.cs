/*
 * Size modes; Absolute has value zero, so it is the enum's default.
 */
namespace Nortetec {
	public enum UtilSize {Absolute, Relative}
}
