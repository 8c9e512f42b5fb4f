/*
 * Registers the instance in Awake and caches child UIProgressUser components; GetProgress returns
 * one by index and throws when the index is out of range.
 */
using UnityEngine;

public class UIProgress : SSingleton<UIProgress>
{
	RectTransform		rtm		= null;
	UIProgressUser[]	users	= null;

	void Awake()
	{
		_instance = this;
		rtm = transform as RectTransform;
		users = rtm.GetComponentsInChildren<UIProgressUser>();
	}

	public UIProgressUser GetProgress(int index)
	{
		return users[index];
	}
}
