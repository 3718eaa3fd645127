/*
 * Reskins an animation from the sprites array: at start it maps each sprite whose name contains
 * oldName to the array entry named with oldName replaced by newName. Each frame after animation,
 * it swaps the child SpriteRenderer's current sprite for its mapped one. The Animator speed is set
 * once at start.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReSkinAnimationAtlas : MonoBehaviour
{
    public Sprite[] sprites;
    public string oldName;
    public string newName;
    public float speed = 1f;

    SpriteRenderer srenderer;
    Dictionary<string, Sprite> atlasDict;

    void Start()
    {
        srenderer = GetComponentInChildren<SpriteRenderer>();
        Animator animator = GetComponentInChildren<Animator>();

        // Builds the map once; a null texture or a null sprites array leaves atlasDict null, which
        // turns off swapping in LateUpdate.
        atlasDict = LoadSpritesFromSpritesheet(srenderer.sprite.texture);

        if (animator)
        {
            animator.speed = speed;
        }
    }

    void LateUpdate()
    {
        if (srenderer && atlasDict != null)
        {
            Sprite replacement_sprite;
            atlasDict.TryGetValue(srenderer.sprite.name, out replacement_sprite);
            if (replacement_sprite != null)
            {
                srenderer.sprite = replacement_sprite;
            }
        }
    }

    Dictionary<string, Sprite> LoadSpritesFromSpritesheet(Texture2D spritesheetTexture)
    {
        var sprites_dict = new Dictionary<string, Sprite>();

        if (spritesheetTexture == null)
        {
            return null;
        }

        var sprites_in_sheet = this.sprites;

        if (sprites_in_sheet == null)
        {
            Debug.LogError("Couldn't read sprites sheet");
            return null;
        }

        // to replace/pick out old sprite by searching new sprite with specified keyword

        foreach (var origin_sprite in sprites_in_sheet)
        {
            if (!origin_sprite.name.Contains(this.oldName))
            {
                continue;
            }

            var origin_sprite_name = origin_sprite.name;
            // For example, with oldName "idle" and newName "red_idle", the sprite "idle_3" maps to
            // "red_idle_3" if that name is in the array.
            var replaced_sprite_name = origin_sprite_name.Replace(this.oldName, this.newName);

            for (int j = 0; j < sprites_in_sheet.Length; j++)
            {
                var target_sprite = sprites_in_sheet[j];
                if (target_sprite.name.Equals(replaced_sprite_name))
                {
                    // Sprites with no counterpart get no entry, so LateUpdate leaves them
                    // unchanged.
                    sprites_dict[origin_sprite_name] = target_sprite;
                    break;
                }
            }
        }

        return sprites_dict;
    }
}
