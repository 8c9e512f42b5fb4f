/*
 * Shows a given texture in a popup. The image's aspect fitter is set to the screen's proportions.
 * The description and place are stored with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SharePopup : BasePopup<SharePopup>, IBasePopup
{
	public enum ePlace
	{
		Main,
		Rebirth,
		Real,
	}

	public RawImage image;
	AspectRatioFitter aspect;

	Texture2D tex;

	string desc;
	ePlace place;

	protected override void Awake()
	{
		base.Awake();

		aspect = image.GetComponent<AspectRatioFitter>();
		// The float cast avoids integer division: 1920 by 1080 gives about 1.78, where plain int
		// division would give 1.
		aspect.aspectRatio = (float)Screen.width / Screen.height;
	}

	public void Show(Texture2D texture, string desc, ePlace place)
	{
		Show();
		image.texture = texture;
        tex = texture;

		this.desc = desc;
		this.place = place;
	}

	public override void OnBtnOK()
	{
	}

	void IBasePopup.Close()
	{
		Close();
	}
}
