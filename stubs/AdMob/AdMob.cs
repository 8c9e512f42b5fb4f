// Stand-in for the AdMob rewarded-video wrapper: a video loads in about a second and a shown video plays to its end.
using System;
using System.Collections.Generic;
using MovementEffects;

public class AdMob
{
    static AdMob instance;
    Action onVideoLoaded;
    Action onVideoStarted;
    bool loading;

    public static AdMob Instance
    {
        get
        {
            if (instance == null)
                instance = new AdMob();
            return instance;
        }
    }

    public bool IsVideoLoaded { get; private set; }

    public void AddOnVideoLoaded(Action handler)
    {
        onVideoLoaded += handler;
    }

    public void AddOnVideoStarted(Action handler)
    {
        onVideoStarted += handler;
    }

    public void LoadVideo()
    {
        if (!loading && !IsVideoLoaded)
        {
            loading = true;
            Timing.RunCoroutine(Load());
        }
    }

    IEnumerator<float> Load()
    {
        yield return Timing.WaitForSeconds(1f);
        loading = false;
        IsVideoLoaded = true;
        if (onVideoLoaded != null)
            onVideoLoaded();
    }

    public void ShowVideo(Action<bool> callback)
    {
        if (!IsVideoLoaded)
        {
            callback(false);
            return;
        }
        IsVideoLoaded = false;
        if (onVideoStarted != null)
            onVideoStarted();
        Timing.RunCoroutine(Play(callback));
    }

    IEnumerator<float> Play(Action<bool> callback)
    {
        yield return Timing.WaitForSeconds(1f);
        callback(true);
    }
}
