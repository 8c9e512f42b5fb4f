/*
 * One gift box in the shop, bought with coins or, after a per-index cooldown, obtained for free by
 * watching a video. Both paths place the box in the first of four AppData.GiftSlot entries holding
 * -1. They also set that slot's ready time to now plus this index's AppData.GIFT_TIME. Check keeps
 * the free button's text and state in step with the cooldown and the video.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SoldeFen;

public class UIShopGift : MonoBehaviour
{
    static string[] TRACKING_GIFT_COIN = new string[] { string.Empty, "Coin_normal_box", "Coin_rare_box", "Coin_unique_box" };
    static string[] FORMAT_GIFT_AD = new string[] { string.Empty, "AD_video_normal_box{0}", "AD_video_rare_box{0}", "AD_video_unique_box{0}" };

    public Text txtName;
    public Image gift;
    public Text txtPrice;
    public Text txtStatus;
    public Text txtFree;
    public Button btn;

    bool init;
    bool show;

    public int Index { get; private set; }

    public void Init(int index)
    {
        Index = index;
        txtName.text = AppData.GIFT_NAME[index];
        txtPrice.text = AppData.GIFT_PRICE[index].ToString("N0");
        // Handlers are added only on the first Init, so re-initializing does not duplicate them.
        if (!init)
        {
            TimeManager.Instance.AddTimerHandler(Check);
            AdMob.Instance.AddOnVideoLoaded(() => { Check(TimeManager.CurrentTime); });
            AdMob.Instance.AddOnVideoStarted(() => { Check(TimeManager.CurrentTime); });
        }
        Check(TimeManager.CurrentTime);
        init = true;
    }

    void Check(long time)
    {
        // Each index has its own cooldown: a last free time of 1000 with an interval of 3600 is
        // free again from 4600.
        var next = AppData.LastFreeGiftTime[Index] + AppData.FREE_GIFT_TIME_INTERVAL[Index];
        if (next <= time)
        {
            if (!AdMob.Instance.IsVideoLoaded || show)
            {
                btn.interactable = false;
                txtFree.text = "Loading...";
                txtStatus.text = "Next free coin in";
            }
            else
            {
                btn.interactable = true;
                txtFree.text = "FREE!!";
                txtStatus.text = "Get Now";
            }
        }
        else
        {
            btn.interactable = false;
            txtFree.text = TimeManager.ToString(next - TimeManager.CurrentTime, TimeManager.TimeFormat.HMS);
            txtStatus.text = "Next free gift in";
        }
    }

    public void OnBtnClicked()
    {
        // The slot and the coin balance are both checked before anything is deducted, so a refusal
        // costs nothing.
        int emptySlot = GetEmptySlot();
        if (emptySlot == -1)
        {
            MessagePopup.Show("No empty slot");
            return;
        }

        if (UserData.Current.Coin < AppData.GIFT_PRICE[Index])
        {
            MessagePopup.Show("Not enough coin");
            return;
        }

        UserData.Current.Coin -= AppData.GIFT_PRICE[Index];
        AppData.GiftSlot[emptySlot] = Index;
        AppData.GiftTime[emptySlot] = TimeManager.CurrentTime + AppData.GIFT_TIME[Index];

        MessagePopup.Show("Purchased");

        IgaworksManager.FirstTimeExperience(TRACKING_GIFT_COIN[Index], string.Empty);
        IgaworksManager.Retention(TRACKING_GIFT_COIN[Index], string.Empty);
    }

    int GetEmptySlot()
    {
        int emptySlot = -1;
        // Scans the four slots in order and returns the first free one, or -1 when all are filled.
        for (int i = 0; i < 4; i++)
        {
            if (AppData.GiftSlot[i] == -1)
            {
                emptySlot = i;
                break;
            }
        }
        return emptySlot;
    }

    public void OnBtnFree()
    {
        if (AppData.LastFreeGiftTime[Index] + AppData.FREE_GIFT_TIME_INTERVAL[Index] <= TimeManager.CurrentTime)
        {
            // The slot is chosen before the video plays and filled only if the video succeeds.
            int slot = GetEmptySlot();
            if (slot == -1)
            {
                MessagePopup.Show("No empty slot");
                return;
            }

            AdMob.Instance.ShowVideo(success =>
            {
                if (success)
                {
                    show = true;
                    // show keeps the free button disabled until the time sync records the new last
                    // free time.
                    TimeManager.Instance.AfterSync(time => { AppData.LastFreeGiftTime[Index] = TimeManager.CurrentTime; show = false; });
                    AppData.GiftSlot[slot] = Index;
                    AppData.GiftTime[slot] = TimeManager.CurrentTime + AppData.GIFT_TIME[Index];
                    MessagePopup.Show("Got free gift");
                }
                else
                {
                    // A failed video moves the last free time back one interval, so the free offer
                    // stays open.
                    AppData.LastFreeGiftTime[Index] = TimeManager.CurrentTime - AppData.FREE_GIFT_TIME_INTERVAL[Index];
                }
            });
        }
    }
}
