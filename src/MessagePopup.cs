/*
 * Shows one shared message popup with a text body and either an OK button alone or OK with Cancel.
 * Each static Show overload forwards to ShowMessage on the single instance. ShowMessage subscribes
 * any given callbacks to the inherited OnOK and OnCancel events, sets the Cancel button's
 * visibility, fills in the text and then opens the popup. The close button goes down the Cancel
 * path.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : BasePopup<MessagePopup>, IBasePopup
{
    public enum eButtonStyle
    {
        OK,
        OKCancel,
    }

    public Text txtOK;
    public Text txtCancel;

    public Text txtMessage;
    public Text txtTitle;

    public GameObject btnCancel;

    public static void Show(string message)
    {
        MessagePopup.Instance.ShowMessage(message, eButtonStyle.OK, null, null);
    }

    public static void Show(string message, EventHandler onOK)
    {
        MessagePopup.Instance.ShowMessage(message, eButtonStyle.OK, onOK, null);
    }

    public static void Show(string message, eButtonStyle style, EventHandler onOK, EventHandler onCancel)
    {
        MessagePopup.Instance.ShowMessage(message, style, onOK, onCancel);
    }

    void ShowMessage(string message, eButtonStyle style, EventHandler onOK, EventHandler onCancel)
    {
        // Null callbacks are skipped, so Show(message) adds no handlers of its own.
        if (onOK != null)
            OnOK += onOK;
        if (onCancel != null)
            OnCancel += onCancel;

        // A style value outside the two listed cases leaves the Cancel button as it was.
        switch (style)
        {
            case eButtonStyle.OK:
                btnCancel.SetActive(false);
                break;

            case eButtonStyle.OKCancel:
                btnCancel.SetActive(true);
                break;
        }

        txtMessage.text = message;

        Show();
    }

    /// <summary>
    /// The close button is routed to the base class's Cancel handling.
    /// </summary>
    protected override void OnBtnClose()
    {
        OnBtnCancel();
    }

    /// <summary>
    /// The explicit IBasePopup implementation forwards to the inherited Close.
    /// </summary>
    void IBasePopup.Close()
    {
        Close();
    }
}
