using UnityEngine;

/// <summary>
/// Spins its transform a full turn each duration while enabled.
/// </summary>
public class UITweenRotate : UITween
{
    Vector3 angle;

    protected override void Awake()
    {
        base.Awake();
        angle = transform.localEulerAngles;
    }

    protected override void Update()
    {
        base.Update();
        transform.localEulerAngles = angle + new Vector3(0f, 0f, -360f * time / duration);
    }

    public override void Restart()
    {
        base.Restart();
        transform.localEulerAngles = angle;
    }
}
