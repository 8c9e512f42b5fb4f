using UnityEngine;

/// <summary>
/// A waiting panel that starts hidden after Awake registers the instance and centers it on x. Show
/// activates it and plays the "Show" animation. Hide plays "Hide", shows the game panel and
/// switches the camera to play. GoToMain fades out to the main scene and deactivates the panel.
/// </summary>
public class WaitingPanel : SSingleton<WaitingPanel>
{
	public bool Visible { get; private set; }

	Transform tm				= null;
	Animator animator			= null;

	void Awake()
	{
		_instance = this;
		tm = transform;
		
		Vector3 pos = tm.localPosition;
		pos.x = 0.0f;
		tm.localPosition = pos;

		animator = GetComponent<Animator>();
		Visible = false;
		gameObject.SetActive(false);
	}

	public void Show()
	{
		Visible = true;
		gameObject.SetActive(true);
		animator.Play("Show");
	}

	public void Hide()
	{
		Visible = false;
		// Hide leaves the object active; only Awake and GoToMain deactivate it.
		animator.Play("Hide");

		GamePanel.Instance.Show();
		PlayerCamera.Instance.SetCameraState(PlayerCamera.eState.Play);
	}

	public void GoToMain()
	{
		UIFade.Instance.FadeIn(() =>
		{
			PlayerCamera.Instance.SetCameraState(PlayerCamera.eState.Main);
			MainScene.Instance.Show();
			GameScene.Instance.Hide();
			Visible = false;
			gameObject.SetActive(false);
			UIFade.Instance.FadeOut();
		});
	}
}
