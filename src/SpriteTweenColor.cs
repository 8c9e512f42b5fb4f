/*
 * Fades a SpriteRenderer's colour from startColor to endColor, using the time and duration kept by
 * the UITween base.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteTweenColor : UITween
{
    SpriteRenderer renderer;

    public Color startColor = Color.white;
    public Color endColor = Color.white;

    protected override void Awake()
    {
        renderer = GetComponent<SpriteRenderer>();
        renderer.color = startColor;
    }

    protected override void Update()
    {
        base.Update();

        // Color.Lerp clamps its factor to 0..1, so the colour holds at endColor once time passes
        // duration.
        renderer.color = Color.Lerp(startColor, endColor, time / duration);
    }
}
