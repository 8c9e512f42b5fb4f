/*
 * Shows a player's name and places their marker on a bar: SetPos divides the distance by MapEnd's
 * EndPoint, clamps the result to 0–1 and scales it to a y from 0 to 495.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressUser : MonoBehaviour
{
	const float OFFSET_X = 10.0f;
	const float MAX_VALUE = 495.0f;

	RectTransform rtm = null;
	public Text txtName;

	public string Name
	{
		get { return txtName.text; }
		set { txtName.text = value; }
	}

	void Awake()
	{
		rtm = transform as RectTransform;
	}

	public void SetPos(float pos)
	{
		// For example, pos 50 with EndPoint 100 gives y 247.5.
		rtm.anchoredPosition = new Vector2(OFFSET_X, Mathf.Clamp01(pos / MapEnd.Instance.EndPoint) * MAX_VALUE);
	}
}
