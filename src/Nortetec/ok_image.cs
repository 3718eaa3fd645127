/*
 * Plain holder of an image's width, height, alpha flag and pixel bytes.
 */
namespace Nortetec {
	public class ok_image {
	    public int width;
	    public int height;
	    public bool has_alpha;
	    public byte[] data;
	}
}
