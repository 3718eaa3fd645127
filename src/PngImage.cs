/*
 * Shows a PNG from a TextAsset on a SpriteRenderer by decoding it off the main thread. Start
 * queues ChangeSprite through Executor; that step hands the bytes to Loom's background worker,
 * which decodes into a Nortetec.Image and marshals SetImage back to the main thread. SetImage then
 * queues the image's sprite-building coroutine with this component. A second path, download, loads
 * the same-named file from streaming assets into a pooled texture instead. OnDestroy releases the
 * image and returns any pooled texture under data.name.
 */
using System.IO;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Nortetec;
using Nortetec.Decoders;
using Nortetec.Util;
using Debug = UnityEngine.Debug;

/// <summary>
/// Loads data from file when object has been created
/// </summary>
public class PngImage : MonoBehaviour {
    public TextAsset data;
    public byte[] imageData;
    SpriteRenderer spriteRenderer;
    Nortetec.Image image;
    Texture2D texture;
    public Vector2 pivot = new Vector2(0.5f, 0.5f);
    png_decoder decoder = new png_decoder();

    void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        Executor.get().EnqueueCoroutine(ChangeSprite());
	}

    void OnDestroy() {
        Debug.Log("Stopping decoding thread");
        if (image != null) {
            image.Destroy();
        }
        if (texture != null) {
            Image.texturePool.Recycle((Texture2D)texture, data.name);
            texture = null;
        }
    }

    //COROUTINE WAY
    void ChangeSpriteWWW() {
        StartCoroutine(download());
    }

    IEnumerator download() {
        // Needs a file in streaming assets whose name matches the TextAsset plus ".png".
        string path = "file:///" + Application.streamingAssetsPath + "/" + data.name + ".png";
        Debug.Log("file path: " + path);
        var w = new WWW(path);
        yield return w;
        // Pooled by data.name; OnDestroy recycles it under that same key.
        texture = Image.texturePool.getTexture(data.name);
        Stopwatch timer = new Stopwatch();
        timer.Reset();
        timer.Start();
        w.LoadImageIntoTexture(texture);
        Debug.Log("WWW data in:" + timer.ElapsedMilliseconds + "ms");
        Sprite s = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot);
        //Assign sprite
        SetSprite(s);
    }

    //IEnumerator WAY
    IEnumerator ChangeSprite() {
        spriteRenderer.sprite = null;

        //Load texture image
        Stopwatch timer = new Stopwatch();
        timer.Reset();
        timer.Start();
        imageData = data.bytes;
        image = new Image();
        // Bytes and name are read here on the main thread so the background lambda does not call
        // Unity APIs.
        string name = data.name;
        Loom.instance().RunAsyncBg(() => {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Reset();
            stopwatch.Start();
            Debug.Log("Init decoding png " + name);
            image = decoder.DecodePng(image, imageData, ok_color_format.OK_COLOR_FORMAT_ARGB, true, false);
            Debug.Log("Finish decoding png " + name + " in:" + stopwatch.ElapsedMilliseconds + "ms");
            // Sprite creation touches Unity objects, so it has to run on the main thread.
            Loom.instance().QueueOnMainThread(() => {
                SetImage(image);
            });
        });
        // Only measures scheduling, since the decode is still running in the background.
        Debug.Log("Retrieving data in:" + timer.ElapsedMilliseconds + "ms");
        yield break;
    }

    void SetImage (Nortetec.Image image) {
        Debug.Log("Setting Image");
        // The component may be destroyed before decoding finishes; Unity's == reports a destroyed
        // object as null.
        if (image == null || this == null) {
            Debug.LogWarning("Image or this is null");
            return;
        }

        //Set sprite
        Stopwatch timerSprite = new Stopwatch();
        timerSprite.Reset();
        timerSprite.Start();
        Executor.get().EnqueueCoroutine(image.GetSpriteFromImageDataAsync(pivot, this));
        Debug.Log("Getting Sprite in:" + timerSprite.ElapsedMilliseconds + "ms");
    }

    public void SetSprite (Sprite s) {
        spriteRenderer.sprite = s;
    }
}
