/*
 * Tweens a camera's field of view between two values as an NGUI UITweener. Begin starts the tween
 * from the camera's current field of view.
 */
using UnityEngine;

/// <summary>
/// Tween the camera's field of view.
/// </summary>

[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/Tween/Field of View")]
public class TweenFOV : UITweener
{
    public float from;
    public float to;

    Camera mCam;

    /// <summary>
    /// The camera is fetched once and then reused.
    /// </summary>
    public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

    public float fov { get { return cachedCamera.fieldOfView; } set { cachedCamera.fieldOfView = value; } }

    /// <summary>
    /// A linear blend: from 60 to 30 at factor 0.5 gives 45.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { fov = from * (1f - factor) + to * factor; }

    static public TweenFOV Begin(GameObject go, float duration, float to)
    {
        TweenFOV comp = UITweener.Begin<TweenFOV>(go, duration);
        comp.from = comp.fov;
        comp.to = to;

        // A zero or negative duration jumps straight to the end value and disables the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
