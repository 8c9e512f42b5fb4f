using UnityEngine;

/// <summary>
/// A popup window: hidden until Show, OK and Cancel run their handlers once and close it.
/// </summary>
public class BasePopup<T> : SSingleton<T> where T : MonoBehaviour
{
    public delegate void EventHandler();

    public event EventHandler OnOK;
    public event EventHandler OnCancel;

    bool opened;

    protected virtual void Awake()
    {
        _instance = this as T;
    }

    protected virtual void Start()
    {
        // A popup starts hidden; Start runs while it is still active, so subclasses find their children.
        if (!opened)
            gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        opened = true;
        gameObject.SetActive(true);
        BasePopupList.Add(this);
    }

    public virtual void Close()
    {
        opened = false;
        BasePopupList.Remove(this);
        gameObject.SetActive(false);
    }

    protected virtual void OnBtnClose()
    {
        Close();
    }

    public virtual void OnBtnOK()
    {
        var handler = OnOK;
        Clear();
        if (handler != null)
            handler();
    }

    public virtual void OnBtnCancel()
    {
        var handler = OnCancel;
        Clear();
        if (handler != null)
            handler();
    }

    void Clear()
    {
        OnOK = null;
        OnCancel = null;
        Close();
    }
}
