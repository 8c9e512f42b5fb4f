/*
 * A shop popup that, on each Show, initializes every coin item under tmCoin and every gift item
 * with its index, and requests a video ad if none is loaded. OnBtnResetCooltime shortens running
 * free-coin and gift cooldowns, and OnBtnCoin10000 adds 10000 coins.
 */
using UnityEngine;

public class ShopPopup : BasePopup<ShopPopup>, IBasePopup
{
	public Sprite[] texCoins;
	public Transform tmCoin;

	UIShopCoin[] coins;
	UIShopGift[] gifts;

	protected override void Start()
	{
		base.Start();

		// Show relies on these arrays, which are filled only here.
		coins = tmCoin.GetComponentsInChildren<UIShopCoin>();
		gifts = GetComponentsInChildren<UIShopGift>();
	}

	public override void Show()
	{
		base.Show();

		for( int i = 0; i < coins.Length; ++i)
		{
			coins[i].Init(i);
		}

		for( int i = 0; i < gifts.Length; ++i)
		{
			gifts[i].Init(i);
		}

		if( !AdMob.Instance.IsVideoLoaded )
		{
			AdMob.Instance.LoadVideo();
		}
	}

	public void OnBtnResetCooltime()
	{
		// A running 300 second free-coin cooldown is moved back so 3 seconds remain; at time 1000
		// the last time becomes 703, ready at 1003.
		if (AppData.LastFreeCoinTime + 300 > TimeManager.CurrentTime)
		{
			AppData.LastFreeCoinTime = TimeManager.CurrentTime - 300 + 3;
		}

		for (int i = 0; i < AppData.FREE_GIFT_TIME_INTERVAL.Length; ++i)
		{
			if (AppData.LastFreeGiftTime[i] + AppData.FREE_GIFT_TIME_INTERVAL[i] > TimeManager.CurrentTime)
			{
				// Each gift uses its own interval, and a cooldown that has already expired is left
				// unchanged.
				AppData.LastFreeGiftTime[i] = TimeManager.CurrentTime - AppData.FREE_GIFT_TIME_INTERVAL[i] + 3;
			}
		}
	}

	public void OnBtnCoin10000()
	{
		UserData.Current.Coin += 10000;
	}
}
