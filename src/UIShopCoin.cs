/*
 * One coin pack in the shop. Index 0 is a free pack earned by watching a video once 300 has passed
 * since AppData.LastFreeCoinTime, and Check refreshes its button whenever the timer or video
 * events fire. Other indexes are store purchases. Their price comes from InAppPurchaseManager, or
 * from AppData.COIN_PRICE when that manager is not initialized.
 */
using System;
using UnityEngine;
using SoldeFen;
using UnityEngine.UI;

public class UIShopCoin : MonoBehaviour
{
    public TMPro.TextMeshProUGUI txtName;
    public Image coin;
    public Text txtPrice;
    public TMPro.TextMeshProUGUI txtStatus;
    public Button btn;

    bool init;
    bool show;

    public int Index { get; private set; }

    public void Init(int index)
    {
        Index = index;

        txtName.text = string.Format("{0} coins", AppData.COIN_AMOUNT[index]);
        coin.sprite = ShopPopup.Instance.texCoins[index];
        if (index > 0)
        {
            if (InAppPurchaseManager.Instance.IsInitialized())
            {
                txtPrice.text = InAppPurchaseManager.Instance.GetProductPrice(string.Format(InAppPurchaseManager.FORMAT_COIN, AppData.COIN_AMOUNT[index]));
            }
            else
            {
                txtPrice.text = string.Format("${0}", AppData.COIN_PRICE[index]);
            }
            txtStatus.text = string.Empty;
        }
        else
        {
            // The init flag keeps repeated Init calls from registering the same handlers twice.
            if (!init)
            {
                TimeManager.Instance.AddTimerHandler(Check);
                AdMob.Instance.AddOnVideoLoaded(() => { Check(TimeManager.CurrentTime); });
                AdMob.Instance.AddOnVideoStarted(() => { Check(TimeManager.CurrentTime); });
            }
            Check(TimeManager.CurrentTime);
        }
        init = true;
    }

    void Check(long time)
    {
        if (Index != 0)
            return;

        var next = AppData.LastFreeCoinTime + 300;
        if (next <= time)
        {
            // Past the cooldown, the button still waits for a loaded video. It also stays off
            // while show is set, between a reward and the time sync that records it, so the reward
            // cannot be claimed twice.
            if (!AdMob.Instance.IsVideoLoaded || show)
            {
                btn.interactable = false;
                txtPrice.text = "Loading...";
                txtStatus.text = "Next free coin in";
            }
            else
            {
                btn.interactable = true;
                txtPrice.text = "FREE!!";
                txtStatus.text = "Get Now";
            }
        }
        else
        {
            btn.interactable = false;
            // Counts down to the cooldown end. For example, a last free time of 1000 at a current
            // time of 1120 shows 180 remaining in hours, minutes and seconds.
            txtPrice.text = TimeManager.ToString(next - TimeManager.CurrentTime, TimeManager.TimeFormat.HMS);
            txtStatus.text = "Next free coin in";
        }
    }

    public void OnBtnClicked()
    {
        if (Index == 0 && AppData.LastFreeCoinTime + 300 <= TimeManager.CurrentTime)
        {
            AdMob.Instance.ShowVideo(success =>
            {
                if (success)
                {
                    show = true;
                    TimeManager.Instance.AfterSync(time => { AppData.LastFreeCoinTime = time; show = false; });
                    UserData.Current.Coin += AppData.COIN_AMOUNT[Index];

                    // Each reward bumps FreeCoinCount. Counts 1 to 9 are tracked under their own
                    // event name, with the first also sent as a first-time event, and every count
                    // from 10 on uses one shared name.
                    AppData.FreeCoinCount++;
                    if (AppData.FreeCoinCount < 10)
                    {
                        if (AppData.FreeCoinCount == 1)
                        {
                            IgaworksManager.FirstTimeExperience(string.Format("AD_video_coin{0}", AppData.FreeCoinCount), string.Empty);
                        }
                        IgaworksManager.Retention(string.Format("AD_video_coin{0}", AppData.FreeCoinCount), string.Empty);
                    }
                    else
                    {
                        IgaworksManager.Retention("AD_video_coin10over", string.Empty);
                    }
                }
                else
                {
                    // A failed video sets the last time to exactly one cooldown ago, so the free
                    // pack stays available.
                    AppData.LastFreeCoinTime = TimeManager.CurrentTime - 300;
                }
            });
        }
        else
        {
            InAppPurchaseManager.Instance.Buy(string.Format(InAppPurchaseManager.FORMAT_COIN, AppData.COIN_AMOUNT[Index]), () => { });
        }
    }
}
