/*
 * Decodes the PNG bytes held in the assigned text asset into RGBA image data and shows the result
 * as the sprite of the attached SpriteRenderer.
 */
using UnityEngine;
using System.Collections;
using Legacy.Nortetec.Decoders;
using Nortetec;
public class LegacyPngImage : MonoBehaviour  
{
    public TextAsset data;

    SpriteRenderer spriteRenderer;

	void Start ()
	{
	     spriteRenderer = GetComponent<SpriteRenderer>();
		StartCoroutine(ChangeSprite());
	}

    IEnumerator ChangeSprite()
    {
        // Everything here runs before the only yield, so decoding finishes inside Start's frame.
        spriteRenderer.sprite = null;
        Nortetec.Image image = new Nortetec.Decoders.png_decoder().DecodePng(new Nortetec.Image(), data.bytes,ok_color_format.OK_COLOR_FORMAT_RGBA, false, false);
        spriteRenderer.sprite =image.GetSpriteFromImageData();
        yield break;
    }
}
