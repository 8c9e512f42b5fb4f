/*
 * One paper in the ppopkki list, identified by its sibling index. Dragging it down past a
 * threshold tears it off for PpopkkiPanel.Price coins, after which it follows the pointer. On
 * release it snaps back if still attached; once torn, it flies toward the camera and hands its
 * index to PpopkkiPanel.ShowResult. State only moves from Attached to Detached to Released.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPpoppkkiItem : MonoBehaviour
{
    public enum eState
    {
        Attached,
        Detached,
        Released
    }

    private const float THRESHOLD_DETACH = -13f;
    private static Vector3 POSITION_TO = new Vector3(0, 150, -250);
    private static Vector3 SCALE_TO = Vector3.one * 6;

    public RectTransform rtmImage;
    public TMPro.TextMeshProUGUI txtIndex;

    private int index;

    public eState State { get; private set; }

    void Start()
    {
        index = transform.GetSiblingIndex();
        // A slot that already holds a character (not -1) was opened before, so its paper is
        // hidden.
        if (UserData.Current.Ppopkki[index] != -1)
        {
            rtmImage.gameObject.SetActive(false);
        }
        else
        {
            txtIndex.text = string.Format("{0}", index + 1);
        }
    }

    public void OnDrag(BaseEventData e)
    {
        var pointer = e as PointerEventData;

        var pos = rtmImage.anchoredPosition;
        switch (State)
        {
            case eState.Attached:
                pos.y += pointer.delta.y;
                // Tearing costs PpopkkiPanel.Price coins; without enough coins the paper stays
                // clamped and the panel flashes a warning.
                if (UserData.Current.Coin >= PpopkkiPanel.Price && pos.y < THRESHOLD_DETACH)
                {
                    State = eState.Detached;
                    // Reparenting to the grandparent takes the paper out of its own item so it can
                    // move freely. The anchored position is read again because it is relative to
                    // the new parent.
                    rtmImage.SetParent(transform.parent.parent);
                    pos = rtmImage.anchoredPosition;
                    SoundManager.Instance.Play("tear");
                    UserData.Current.Coin -= PpopkkiPanel.Price;
                }
                else
                {
                    if (pos.y < THRESHOLD_DETACH)
                    {
                        PpopkkiPanel.Instance.NotEnoughCoin();
                    }
                    // Without enough coins the paper stays between -13 and 0. For example, at y -5
                    // a drag of -10 gives -15: with 900 coins it is clamped to -13 with a warning,
                    // while with 1200 coins the paper tears and 200 coins remain.
                    pos.y = Mathf.Clamp(pos.y, THRESHOLD_DETACH, 0);
                }
                break;

            case eState.Detached:
                pos += pointer.delta;
                break;
        }

        rtmImage.anchoredPosition = pos;
    }

    public void OnDradEnd(BaseEventData e)
    {
        switch (State)
        {
            case eState.Attached:
                Timing.RunCoroutine(AnimAttaching());
                break;

            case eState.Detached:
                Timing.RunCoroutine(AnimRelease());
                break;
        }
    }

    IEnumerator<float> AnimAttaching()
    {
        float time = 0;
        float duration = 0.2f;
        var pos = rtmImage.anchoredPosition;
        while (time < duration)
        {
            yield return Timing.WaitForOneFrame;
            time += Timing.DeltaTime;
            pos.y = Mathf.Lerp(pos.y, 0, time / duration);
            rtmImage.anchoredPosition = pos;
        }
    }

    IEnumerator<float> AnimRelease()
    {
        // State is set at once, so further drags and drag ends do nothing while the paper flies
        // away.
        State = eState.Released;

        float time = 0;
        float duration = 0.2f;
        var pos = rtmImage.anchoredPosition3D;
        var scale = Vector3.one;
        while (time < duration)
        {
            yield return Timing.WaitForOneFrame;
            time += Timing.DeltaTime;
            pos = Vector3.Lerp(pos, POSITION_TO, time / duration);
            rtmImage.anchoredPosition3D = pos;
            scale = Vector3.Lerp(scale, SCALE_TO, time / duration);
            rtmImage.localScale = scale;
        }

        rtmImage.gameObject.SetActive(false);
        PpopkkiPanel.Instance.ShowResult(index);
    }
}
