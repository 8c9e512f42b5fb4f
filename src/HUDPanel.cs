/*
 * Shows the coin and score counters and a sound toggle. The panel deactivates itself in Awake.
 * Start, which fills the counters and subscribes them to UserDataManager changes, therefore runs
 * only when the object is first activated, as by Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPanel : SSingleton<HUDPanel>
{
    public Text txtCoin;
    public Text txtScore;
    public Toggle btnSound;

    Animator animator;

    void Awake()
    {
        _instance = this;
        animator = GetComponent<Animator>();
        btnSound.isOn = !SoundManager.Instance.Mute;
        gameObject.SetActive(false);
    }

    void Start()
    {
        txtCoin.text = UserData.Current.Coin.ToString();
        UserDataManager.AddIntValueChangedHandler("key_user_coin", value => { txtCoin.text = value.ToString(); });
        
        txtScore.text = UserData.Current.Score.ToString();
        UserDataManager.AddIntValueChangedHandler("key_user_score", value => { txtScore.text = value.ToString(); });
    }

    public void Show()
    {
        gameObject.SetActive(true);
        animator.Play("Show");
    }

    public void Hide()
    {
        // Hide only plays the animation and leaves the object active.
        animator.Play("Hide");
    }

    public void OnBtnSound(bool isOn)
    {
        SoundManager.Instance.Mute = !isOn;
    }
}
