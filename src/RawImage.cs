/*
 * Shows a sprite built from a raw asset whose first four bytes give width and height as
 * little-endian 16-bit values, followed by width × height × 4 pixel bytes.
 */
using UnityEngine;
using Nortetec;

public class RawImage : MonoBehaviour {

    public TextAsset data;

	// Use this for initialization
	void Start () {
        Image image = GetImage(data);

        GetComponent<SpriteRenderer>().sprite = image.GetSpriteFromImageData(new Vector2(0.5f, 0.5f));
	}
	
	Image GetImage(TextAsset d)
    {
        Image image = new Image();

        // For example, bytes 0x00, 0x01 give a width of 256.
        image.width = d.bytes[0] | d.bytes[1] << 8;
        image.height = d.bytes[2] | d.bytes[3] << 8;
        int lenbytes = image.width * image.height * 4;
        image.data = new byte[lenbytes];

        byte[] dd = d.bytes;
        string s = "";
        for (uint i = 0; i < lenbytes; i++)
        {
            image.data[i] = dd[i + 4];
        }
        Debug.Log("OK:" + s);

        return image;
    }
}
