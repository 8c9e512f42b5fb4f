/*
 * Tweens an object's local rotation between two Euler angle sets as an NGUI UITweener. Begin
 * starts from the current local rotation and goes to a given quaternion.
 */
using UnityEngine;

/// <summary>
/// Tween the object's local rotation.
/// </summary>

[AddComponentMenu("NGUI/Tween/Rotation")]
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    Transform mTrans;

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    public Quaternion rotation { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }

    /// <summary>
    /// Slerp between quaternions takes the shorter arc. Going from (0,0,0) to (0,270,0) therefore
    /// turns 90 degrees the other way, never through 270.
    /// </summary>
    protected override void OnUpdate(float factor, bool isFinished) { cachedTransform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor); }

    static public TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
        // Both ends are stored as Euler angles, which Unity reports in the 0 to 360 range.
        comp.from = comp.rotation.eulerAngles;
        comp.to = rot.eulerAngles;

        // A zero or negative duration applies the target rotation at once and disables the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
