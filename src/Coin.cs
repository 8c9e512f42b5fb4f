/*
 * Makes a coin that rises and then disappears once collected, and that can be put back for a new
 * game. Awake records the starting position, GameStart restores it and reactivates the coin, and
 * Hide sets Used at once before the animation runs. Player reads Used so that a coin is counted
 * only while it is false.
 */
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;

public class Coin : MonoBehaviour
{
	private const float OFFSET = 2f;

	private Transform tm;
	private Vector3 origin;
	private Vector3 position;

	public bool Used { get; private set; }

	private void Awake()
	{
		tm = transform;
		origin = position = tm.position;
		Debug.Log(origin);
	}

	public void GameStart()
	{
		tm.position = position = origin;
		gameObject.SetActive(true);

		Used = false;
	}

	public void Hide()
	{
		Used = true;

		Timing.RunCoroutine(AnimHide());
	}

	private IEnumerator<float> AnimHide()
	{
		float time = 0;
		float duration = .5f;
		while (time < duration)
		{
			yield return Timing.WaitForOneFrame;
			time += Timing.DeltaTime;
			// Each frame lerps from the current height, not the start, with a growing fraction, so
			// the coin eases toward OFFSET. The final frame has time/duration at least 1, which
			// lands it exactly on 2.
			position.y = Mathf.Lerp(position.y, OFFSET, time / duration);
			tm.position = position;
		}

		// The coin stays at OFFSET for a further half second before the object is deactivated.
		yield return Timing.WaitForSeconds(.5f);
		gameObject.SetActive(false);
	}
}
