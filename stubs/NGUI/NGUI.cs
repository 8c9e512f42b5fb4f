// Stand-in for the NGUI package: sound playback and tweens that advance with the engine stand-in's time.
using UnityEngine;

public static class NGUITools
{
    static AudioSource source;

    // Kept in PlayerPrefs under "Sound", as NGUI keeps it, so the setting lasts across starts.
    public static float soundVolume
    {
        get { return PlayerPrefs.GetFloat("Sound", 1f); }
        set { PlayerPrefs.SetFloat("Sound", value); }
    }

    public static void PlaySound(AudioClip clip)
    {
        if (clip == null)
            return;
        if (source == null)
            source = new GameObject("NGUITools").AddComponent<AudioSource>();
        source.volume = soundVolume;
        source.PlayOneShot(clip, 1f);
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float factor;
    float direction = 1f;

    protected abstract void OnUpdate(float factor, bool isFinished);

    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.direction = 1f;
        comp.factor = 0f;
        comp.enabled = true;
        return comp;
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(factor, isFinished);
    }

    public void Reset()
    {
        factor = direction > 0f ? 0f : 1f;
        Sample(factor, false);
    }

    public void Play(bool forward)
    {
        direction = forward ? 1f : -1f;
        enabled = true;
    }

    protected virtual void Update()
    {
        // Progress is linear and the tween stops at the end; the real UITweener also applies its
        // animation curve, start delay and loop or ping-pong style, which this stub does not have.
        factor = duration > 0f ? Mathf.Clamp01(factor + direction * Time.deltaTime / duration) : (direction > 0f ? 1f : 0f);
        bool finished = direction > 0f ? factor >= 1f : factor <= 0f;
        Sample(factor, finished);
        if (finished)
            enabled = false;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}
