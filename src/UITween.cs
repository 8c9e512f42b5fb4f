using UnityEngine;

/// <summary>
/// Base of the small tweens: time runs from 0 while enabled.
/// </summary>
public class UITween : MonoBehaviour
{
    public float duration = 1f;

    protected float time;

    protected virtual void Awake()
    {
    }

    protected virtual void Update()
    {
        time += Time.deltaTime;
    }

    public virtual void Restart()
    {
        time = 0f;
    }
}
