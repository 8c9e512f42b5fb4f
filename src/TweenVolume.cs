using UnityEngine;

/// <summary>
/// Tween the audio source's volume.
/// </summary>

[AddComponentMenu("NGUI/Tween/Volume")]
public class TweenVolume : UITweener
{
	public float from;
	public float to = 1f;

    AudioSource mSource;

	/// <summary>
	/// Cached AudioSource.
	/// </summary>

	public AudioSource audioSource
	{
		get
		{
			// Looks on this object first, then on children; if none is found, the tween disables
			// itself and null is returned.
			if (mSource == null)
			{
				mSource = GetComponent<AudioSource>();

				if (mSource == null)
				{
					mSource = GetComponentInChildren<AudioSource>();

					if (mSource == null)
					{
						Debug.LogError("TweenVolume needs an AudioSource to work with", this);
						enabled = false;
					}
				}
			}
			return mSource;
		}
	}

	/// <summary>
	/// Tween's current value.
	/// </summary>

	public float volume
	{
		get
		{
			return audioSource.volume;
		}
		set
		{
			audioSource.volume = value;
		}
	}

	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished)
	{
		// This setter goes through audioSource and fills mSource, which the next line needs.
		volume = from * (1f - factor) + to * factor;
		// The source is switched off at or below 0.01 and back on once the volume rises above it.
		mSource.enabled = (mSource.volume > 0.01f);
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenVolume Begin (GameObject go, float duration, float targetVolume)
	{
		TweenVolume comp = UITweener.Begin<TweenVolume>(go, duration);
		// Starts from the source's current volume.
		comp.from = comp.volume;
		comp.to = targetVolume;

		// A zero or negative duration sets the target volume at once and stops the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
