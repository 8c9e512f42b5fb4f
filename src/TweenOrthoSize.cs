/*
 * Tweens a camera's orthographic size between two values as an NGUI UITweener. Begin starts the
 * tween from the size the camera has when it is called.
 */
using UnityEngine;

/// <summary>
/// Tween the camera's orthographic size.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/Tween/Orthographic Size")]
public class TweenOrthoSize : UITweener
{
    public float from;
    public float to;

    Camera mCam;

    public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

    public float orthoSize { get { return cachedCamera.orthographicSize; } set { cachedCamera.orthographicSize = value; } }

    /// <summary>
    /// A linear blend: from 5 to 10 at factor 0.2 gives 6. It writes the camera directly rather
    /// than through orthoSize.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { cachedCamera.orthographicSize = from * (1f - factor) + to * factor; }

    static public TweenOrthoSize Begin(GameObject go, float duration, float to)
    {
        TweenOrthoSize comp = UITweener.Begin<TweenOrthoSize>(go, duration);
        // Capturing the current size makes the tween continue from wherever the camera is now.
        comp.from = comp.orthoSize;
        comp.to = to;

        // A zero or negative duration sets the target size at once and disables the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
