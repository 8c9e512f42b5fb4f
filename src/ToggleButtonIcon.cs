/*
 * Keeps this object's Image sprite matching its Toggle: Start subscribes to value changes and sets
 * the initial icon, and each change picks onIcon or offIcon from isOn.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Toggle))]
public class ToggleButtonIcon : MonoBehaviour
{
    public Sprite onIcon;
    public Sprite offIcon;

    private Toggle toggleButton;

    void Start()
    {
        toggleButton = GetComponent<Toggle>();
        toggleButton.onValueChanged.AddListener(Click);
        SetIcon();
    }

    /// <summary>
    /// The passed value is ignored; SetIcon reads isOn, which the Toggle has already updated when
    /// it invokes the listener.
    /// </summary>
    public void Click(bool newValue)
    {
        SetIcon();
    }

    private void SetIcon()
    {
        if (toggleButton.isOn)
        {
            GetComponent<Image>().sprite = onIcon;
        }
        else
        {
            GetComponent<Image>().sprite = offIcon;
        }
    }
}
