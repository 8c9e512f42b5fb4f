/*
 * End hides the game panel through GamePanel's shared instance.
 */
using UnityEngine;

public class UIGameFinish : MonoBehaviour
{
	public void End()
	{
		GamePanel.Instance.Hide();
	}
}
