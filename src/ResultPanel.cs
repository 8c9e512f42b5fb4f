/*
 * Runs the end-of-round result screen. Show picks coin and score rewards by the player's ranking
 * from the single or multiplayer tables, credits them to the current user data, posts the new
 * score total and starts AnimShow. AnimShow moves the coin, score, video and ranking rows
 * offscreen, then slides them in one after another through AnimLeft and enables the main button
 * last. OnBtnAd pays a doubled bonus after a rewarded video, and OnBtnMain fades back to the main
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using TMPro;

public class ResultPanel : SSingleton<ResultPanel>
{
	public Transform			tmCoin;
	public Transform			tmScore;
	public Transform			tmVideo;
	public TextMeshProUGUI		txtCoin;
	public TextMeshProUGUI		txtScore;
	public TextMeshProUGUI		txtAdCoin;
	public GameObject			btnMain;
	public GameObject[]			btnAd;
	public UIResultRanking[]	rankings;

	/// <summary>
	/// Each table is indexed by ranking 0 to 2, with index 0 shown as rank 1 in AnimRanking; a
	/// ranking outside that range throws. First place in single play gives 30 coins and 3 score.
	/// </summary>
	static int[]	REWARD_SINGLE_COIN = new int[] { 30, 20, 10 };
	static int[]	REWARD_SINGLE_SCORE = new int[] { 3, 2, 1 };
	static int[]	REWARD_MULTI_COIN = new int[] { 60, 40, 20 };
	static int[]	REWARD_MULTI_SCORE = new int[] { 6, 4, 2 };

	Transform	tm			= null;
	int			coin		= 0;
	int			score		= 0;
	
	void Awake()
	{
		// The instance is assigned before the object is deactivated, so other code can reach the
		// panel while it is hidden.
		_instance = this;
		tm = transform;
		tm.localPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

	public void Show()
	{
		// Without a loaded video the row is hidden and a load is requested, so it may be ready
		// when AnimShow checks again.
		tmVideo.gameObject.SetActive(AdMob.Instance.IsVideoLoaded);
		if( !AdMob.Instance.IsVideoLoaded )
		{
			AdMob.Instance.LoadVideo();
		}

		btnMain.SetActive(false);
		gameObject.SetActive(true);
		Timing.RunCoroutine(AnimShow());

		for( int i = 0; i < btnAd.Length; ++i )
		{
			btnAd[i].SetActive(true);
		}

		if( MainPanel.Instance.IsSingle )
		{
			coin = REWARD_SINGLE_COIN[Player.Instance.Ranking];
			score = REWARD_SINGLE_SCORE[Player.Instance.Ranking];
		}
		else
		{
			coin = REWARD_MULTI_COIN[Player.Instance.Ranking];
			score = REWARD_MULTI_SCORE[Player.Instance.Ranking];
		}

		// Until tutorial flag 0 is set, the coin reward becomes 1000 while score keeps its table
		// value; OnBtnMain sets that flag.
		if( !UserData.Current.Tutorials[0] )
		{
			coin = 1000;
		}

		txtCoin.text = coin.ToString();
		txtScore.text = score.ToString();
		// The label shows double the reward; OnBtnAd adds coin * 2 on top of the coin credited
		// below, so a 30 coin reward totals 90.
		txtAdCoin.text = (coin * 2).ToString();
		UserData.Current.Coin += coin;
		UserData.Current.Score += score;

		GPGSManager.Instance.PostScore(UserData.Current.Score);
	}

	IEnumerator<float> AnimShow()
	{
		Vector3 pos = tmCoin.localPosition;
		pos.x = -1500.0f;
		tmCoin.localPosition = pos;

		pos = tmScore.localPosition;
		pos.x = -1500.0f;
		tmScore.localPosition = pos;

		pos = tmVideo.localPosition;
		pos.x = -1500.0f;
		tmVideo.localPosition = pos;

		for (int i = 0; i < 3; ++i)
		{
			pos = rankings[i].transform.localPosition;
			pos.x = -1500.0f;
			rankings[i].transform.localPosition = pos;
		}

		// The delays add up to about 3.5 seconds before btnMain appears, which keeps the player on
		// this screen during the animation.
		yield return Timing.WaitForSeconds(1.0f);

		Timing.RunCoroutine(AnimRanking());
		yield return Timing.WaitForSeconds(1.0f);

		Timing.RunCoroutine(AnimLeft(tmCoin));
		yield return Timing.WaitForSeconds(0.25f);

		Timing.RunCoroutine(AnimLeft(tmScore));
		yield return Timing.WaitForSeconds(0.25f);

		// After the tutorial, the video row is re-checked in case the load requested in Show has
		// finished; during the tutorial the state set in Show stands.
		if( UserData.Current.Tutorials[0] )
		{
			tmVideo.gameObject.SetActive(AdMob.Instance.IsVideoLoaded);
		}

		Timing.RunCoroutine(AnimLeft(tmVideo));
		yield return Timing.WaitForSeconds(1.0f);

		btnMain.SetActive(true);
	}

	IEnumerator<float> AnimRanking()
	{
		for (int i = 0; i < 3; ++i)
		{
			rankings[i].Init(i + 1, MapEnd.Instance.GetRanking(i).Name, (MainPanel.Instance.IsSingle ? REWARD_SINGLE_SCORE[i] : REWARD_MULTI_SCORE[i]));
			Timing.RunCoroutine(AnimLeft(rankings[i].transform));
			yield return Timing.WaitForSeconds(0.15f);
		}
	}

	IEnumerator<float> AnimLeft(Transform tm)
	{
		float time = 0.0f;
		float duration = 0.5f;
		Vector3 pos = tm.localPosition;
		pos.x = -1500.0f;

		while( time < duration )
		{
			// Lerping from the current x each frame, not from the start, makes the slide ease out;
			// the snap after the loop places it exactly at 0.
			pos.x = Mathf.Lerp(pos.x, 0.0f, time / duration);
			tm.localPosition = pos;
			yield return Timing.WaitForOneFrame;
			time += Timing.DeltaTime;
		}

		pos.x = 0.0f;
		tm.localPosition = pos;
	}

	public void OnBtnAd()
	{
		// The first ad button being active means the bonus is unclaimed; a successful video
		// deactivates every ad button, so later presses return here.
		if( !btnAd[0].activeInHierarchy )
		{
			return;
		}

		AdMob.Instance.ShowVideo((success) =>
		{
			if( success )
			{
				UserData.Current.Coin += coin * 2;

				for( int i = 0; i < btnAd.Length; ++i )
				{
					btnAd[i].SetActive(false);
				}
			}
		});
	}

	public void OnBtnMain()
	{
		UserData.Current.Tutorials[0] = true;

		// 메인씬으로 전환
		UIFade.Instance.FadeIn(() =>
		{
			// The scene swap runs while the fade fully covers the screen, then the fade clears.
			ResultScene.Instance.Hide();
			PlayerCamera.Instance.SetCameraState(PlayerCamera.eState.Main);
			MainScene.Instance.Show();
			gameObject.SetActive(false);
			UIFade.Instance.FadeOut();
		});
	}
}
