/*
 * Plays the land sound and shakes the player camera on every collision.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
	private void OnCollisionEnter(Collision collision)
	{
		SoundManager.Instance.Play("land");

		PlayerCamera.Instance.CameraShake();
	}
}
