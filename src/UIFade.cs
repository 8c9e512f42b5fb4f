/*
 * Fades an Image over 0.5 seconds: FadeIn goes from clear to white and leaves it enabled, and
 * FadeOut goes from white to clear and then disables it. Any callback runs after the fade ends.
 * Awake starts a FadeOut, so the scene opens from white.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

[RequireComponent(typeof(Image))]
public class UIFade : SSingleton<UIFade>
{
	Image image = null;

	void Awake()
	{
		image = GetComponent<Image>();
		FadeOut();
	}

	public void FadeIn(Action callback = null)
	{
		Timing.RunCoroutine(Fade(true, callback));
	}

	public void FadeOut(Action callback = null)
	{
		Timing.RunCoroutine(Fade(false, callback));
	}

	IEnumerator<float> Fade(bool isIn, Action callback)
	{
		if( isIn )
		{
			image.enabled = true;
		}

		Color start = isIn ? Color.clear : Color.white;
		Color end = isIn ? Color.white : Color.clear;
		image.color = start;

		float time = 0.0f;
		float duration = 0.5f;

		while( time < duration )
		{
			// On the last step time / duration can exceed 1, but Color.Lerp clamps it, so the
			// color ends exactly at end.
			yield return Timing.WaitForOneFrame;
			time += Timing.DeltaTime;
			image.color = Color.Lerp(start, end, time / duration);
		}

		if( !isIn )
		{
			image.enabled = false;
		}

		if( callback != null )
		{
			callback();
		}
	}
}
