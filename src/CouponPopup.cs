/*
 * Lets the user redeem a coupon code. Show resets the form, and OnBtnSubmit normalizes and
 * length-checks the input before sending it through UserController.CouponCheck. The reply is
 * handled in a callback that adds any granted coins to UserData.Current. The submit button stays
 * disabled from the send until that callback runs, so a second request cannot start while one is
 * pending.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SoldeFen.Network;

public class CouponPopup : BasePopup<CouponPopup>, IBasePopup
{
    public InputField txtCoupon;
    public Button btnSubmit;
    public TMPro.TextMeshProUGUI txtMessage;

    public override void Show()
    {
        base.Show();
        btnSubmit.interactable = true;
        txtCoupon.text = string.Empty;
        txtMessage.text = string.Empty;
    }

    public void OnBtnSubmit()
    {
        // Trimming and upper-casing make " abcd1234 " and "ABCD1234" the same code. Blank input is
        // ignored without a message.
        var coupon = txtCoupon.text.Trim().ToUpper();
        if (coupon.Length == 0)
            return;

        if (coupon.Length < 8 || coupon.Length > 9)
        {
            txtMessage.text = "Invalid coupon";
            return;
        }

        txtMessage.text = string.Empty;
        btnSubmit.interactable = false;
        // An 8-character code gets a hyphen inserted at position 4, so "ABCD1234" is sent as
        // "ABCD-1234". A 9-character code is sent unchanged.
        UserController.CouponCheck(new pCoupon() { Code = coupon.Length == 8 ? coupon.Insert(4, "-") : coupon },

                                   (res) =>
                                   {
                                       var data = res as pCoupon;

                                       if (data.Result)
                                       {
                                           // A valid coupon that grants no coins still clears the
                                           // field but shows no message.
                                           if (data.Coin > 0)
                                           {
                                               txtMessage.text = string.Format("Got {0} coins!", data.Coin);
                                               UserData.Current.Coin += data.Coin;
                                               SoundManager.Instance.Play("coin");
                                           }
                                           txtCoupon.text = string.Empty;
                                       }
                                       else
                                       {
                                           txtMessage.text = "Invalid coupon";
                                       }

                                       btnSubmit.interactable = true;
                                   });
    }

    void IBasePopup.Close()
    {
        Close();
    }
}
