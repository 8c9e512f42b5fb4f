/*
 * Runs the ppopkki draw popup, whose title shows the remaining draw count. Tearing a paper in
 * UIPpoppkkiItem calls ShowResult, which assigns the next character to that slot, records it as a
 * friend and plays a two-stage card flip. While the first tutorial is done and the second is not,
 * Show locks the list with a hand hint, and the first result completes that tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using UnityEngine.UI;

public class PpopkkiPanel : BasePopup<PpopkkiPanel>, IBasePopup
{
    /// <summary>
    /// Coin cost of one tear, charged by UIPpoppkkiItem.OnDrag.
    /// </summary>
    public const int Price = 1000;

    static Color COLOR_TO = new Color(0.5f, 0.5f, 0.7f, 0.75f);

    public TMPro.TextMeshProUGUI txtTitle;
    public Image imgResult;
    public RectTransform rtmPaper;
    public GameObject imgIcon;
    public GameObject objLights;
    public MeshFilter meshFilter;
    public TMPro.TextMeshProUGUI txtName;
    public TMPro.TextMeshProUGUI txtIndex;
    public GameObject btnOK;
    public UITweenRotate uiTweenRotate;
    public ScrollRect list;
    public GameObject objHand;
    public GameObject scrollBar;
    public TweenScale scaleCoin;
    
    float lastTime;

    CharacterData.Data character;

    protected override void Awake()
    {
        base.Awake();
        imgResult.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        UserDataManager.AddIntValueChangedHandler("key_friends_count", value =>
        {
            // The title is rebuilt whenever the "key_friends_count" value reports a change, as
            // well as once at start.
            txtTitle.text = string.Format("PPOPKKI {0}/{1}", UserData.Current.PpopkkiCount[0], MainScene.Instance.Count - 2);
        });
        txtTitle.text = string.Format("PPOPKKI {0}/{1}", UserData.Current.PpopkkiCount[0], MainScene.Instance.Count - 2);
    }

    public override void Show()
    {
        base.Show();
        imgResult.gameObject.SetActive(false);
        if (UserData.Current.Tutorials[0] && !UserData.Current.Tutorials[1])
        {
            TutorialStart();
        }
    }

    void TutorialStart()
    {
        list.enabled = false;
        scrollBar.SetActive(false);
        objHand.SetActive(true);
    }
    
    void TutorialEnd()
    {
        UserData.Current.Tutorials[1] = true;
        list.enabled = true;
        MainPanel.Instance.objHand.SetActive(false);
        scrollBar.SetActive(true);
        objHand.SetActive(false);
    }

    public void ShowResult(int index)
    {
        imgResult.gameObject.SetActive(true);
        imgResult.color = Color.clear;
        rtmPaper.localEulerAngles = Vector3.zero;
        imgIcon.SetActive(true);
        objLights.SetActive(false);
        txtName.text = string.Empty;
        txtIndex.text = string.Format("{0}", index + 1);
        meshFilter.gameObject.SetActive(false);

        var nextCharacter = MainScene.Instance.GetNextCharacter();
        // The slot remembers its character, so UIPpoppkkiItem.Start hides an opened paper the next
        // time.
        UserData.Current.Ppopkki[index] = nextCharacter;
        character = DataManager.Instance.Character.GetData(nextCharacter);
        meshFilter.sharedMesh = MainScene.Instance.GetCharacter(character.path);
        
        btnOK.SetActive(false);

        Timing.RunCoroutine(AnimResult());

        UserData.Current.PpopkkiCount[0]--;
        // Stores the new friend at the current count and then increments the count: with 3 friends
        // it goes to Friends[3] and the count becomes 4.
        UserData.Current.Friends[UserData.Current.FriendsCount++] = character.index;

        MainScene.Instance.Reload();


        if (!UserData.Current.Tutorials[1])
        {
            TutorialEnd();
        }
    }


    public void HideResult()
    {
        imgResult.gameObject.SetActive(false);
    }

    IEnumerator<float> AnimResult()
    {
        float time = 0;
        float duration = 0.5f;
        Vector3 angle = rtmPaper.localEulerAngles;
        while (time < duration)
        {
            yield return Timing.WaitForOneFrame;
            time += Timing.DeltaTime;
            // Each frame lerps from the current angle with a growing factor, giving an ease-out
            // that reaches -90 once time passes duration. For example, a factor of 0.2 takes the
            // angle from 0 to -18, and a factor of 0.4 then takes it from -18 to -46.8.
            angle.y = Mathf.Lerp(angle.y, -90, time / duration);
            rtmPaper.localEulerAngles = angle;
            imgResult.color = Color.Lerp(imgResult.color, COLOR_TO, time / duration);
        }

        // At the card's edge-on midpoint the back face is swapped for the character's mesh and
        // name, before the second half turns it to -180.
        imgIcon.SetActive(false);
        objLights.SetActive(true);
        meshFilter.gameObject.SetActive(true);
        txtName.text = character.name;
        txtIndex.text = string.Empty;

        uiTweenRotate.Restart();
        // The idle rotation stays off during the flip and is turned back on together with the OK
        // button.
        uiTweenRotate.enabled = false;

        SoundManager.Instance.Play("new_friend");
        time = 0;

        while (time < duration)
        {
            yield return Timing.WaitForOneFrame;
            time += Timing.DeltaTime;
            angle.y = Mathf.Lerp(angle.y, -180, time / duration);
            rtmPaper.localEulerAngles = angle;
        }

        btnOK.SetActive(true);

        uiTweenRotate.enabled = true;
    }

    public void NotEnoughCoin()
    {
        // Warnings are limited to one per second, so a long drag does not replay the coin effect
        // every frame.
        if (Time.time - lastTime > 1)
        {
            scaleCoin.Reset();
            scaleCoin.Play(true);
            SoundManager.Instance.Play("info");
            lastTime = Time.time;
        }
    }

    void IBasePopup.Close()
    {
        Close();
    }
}
