/*
 * Shows the main panel, then the HUD panel, when TitleEnd runs.
 */
using UnityEngine;
using MovementEffects;

public class MainCamera : MonoBehaviour
{
	public void TitleEnd()
	{
		MainPanel.Instance.Show();
		HUDPanel.Instance.Show();
	}
}
