/*
 * Pixel channel orderings RGBA, BGRA and ARGB, with PRE variants of RGBA and BGRA.
 */
namespace Nortetec {
	public enum ok_color_format {
		OK_COLOR_FORMAT_RGBA,
		OK_COLOR_FORMAT_RGBA_PRE,
		OK_COLOR_FORMAT_BGRA,
		OK_COLOR_FORMAT_BGRA_PRE,
		OK_COLOR_FORMAT_ARGB
	};
}
