/*
 * Keeps a free list of same-sized ARGB32 textures without mipmaps and remembers the id each was
 * last recycled under, so a later request for that id gets the same texture back. Textures of any
 * other size bypass the pool entirely.
 */
using System.Collections.Generic;
using UnityEngine;

public class TexturePool {

    int w;
    int h;

    List<Texture2D> freeTextures = new List<Texture2D>();
    Dictionary<string, Texture2D> dict = new Dictionary<string, Texture2D>();
    public TexturePool(int size, int width, int height)
    {
        Debug.Log("new TexturePool");
        w = width;
        h = height;
        for (int i = 0; i < size; i++)
            freeTextures.Add(createTexture(width, height));
    }


    Texture2D createTexture(int width, int height)
    {
        Debug.Log("Creating new Texture");
        Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
        tex.filterMode = FilterMode.Trilinear;
        tex.wrapMode = TextureWrapMode.Clamp;
        return tex;
    }

    public Texture2D getTexture(string id)
    {
        // This default size matches the pool only if it was built for 2048 × 2048; otherwise every
        // call creates a new texture.
        return getTexture(id, 2048, 2048);
    }
    public Texture2D getTexture(string id, int width, int height)
    {
        if (width != w || height != h)
            return createTexture(width, height);

        if (freeTextures.Count > 0)
        {
            if (dict.ContainsKey(id)) {
                Texture2D ret = dict[id];
                dict.Remove(id);
                freeTextures.Remove(ret);
                return ret;
            }
            else
            {
                // With no match for id, the oldest free texture is reused, and any id still mapped
                // to it is dropped so that id no longer claims it.
                Texture2D recycled = freeTextures[0];
                freeTextures.RemoveAt(0);
                foreach (string key in dict.Keys)
                {
                    if (recycled == dict[key])
                    {
                        dict.Remove(key);
                        // Leaving the loop right after Remove stops enumeration of a dictionary
                        // that has just changed, which would otherwise throw.
                        break;
                    }
                }
                return recycled;
            }
            
        }
        // With no free texture left, a new one is made at the pool's size.
        return createTexture(w, h);
    }

    /// <summary>
    /// Only textures of the pool's size are kept. Recycling the same id twice throws, since the
    /// dictionary rejects duplicate keys.
    /// </summary>
    public void Recycle(Texture2D t, string id)
    {
        if (t.width != w || t.height != h)
            return;
        freeTextures.Add(t);
        dict.Add(id, t);
    }
}
