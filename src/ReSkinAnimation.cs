/*
 * Replaces each animated frame of the child SpriteRenderer with a same-named sprite loaded from
 * Resources under spriteSheetName, and sets the child Animator's speed once at start.
 */
using UnityEngine;

public class ReSkinAnimation : MonoBehaviour
{
    public string spriteSheetName;
    public float speed = 1f;

    SpriteRenderer srenderer;

    void Start()
    {
        srenderer = GetComponentInChildren<SpriteRenderer>();
        Animator animator = GetComponentInChildren<Animator>();

        if (animator)
        {
            animator.speed = speed;
        }
    }

    /// <summary>
    /// Runs after the Animator sets this frame's sprite, so the swap overrides it.
    /// </summary>
    void LateUpdate()
    {
        if (srenderer)
        {
            string name = srenderer.sprite.name;
            var replacement_sprite = Resources.Load<Sprite>("Animations/sprites/" + spriteSheetName + "/" + name);
            if (replacement_sprite)
            {
                srenderer.sprite = replacement_sprite;
            }
        }
    }
}
