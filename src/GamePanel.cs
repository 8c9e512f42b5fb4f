/*
 * Shows and hides the in-game UI and plays its start, finish and my-turn banners. Show activates
 * the panel and starts the game in GameScene. Hide and GoToMain run their scene switches inside a
 * UIFade.FadeIn callback, so the screen is covered before anything changes. Only GoToMain fades
 * back out itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePanel : SSingleton<GamePanel>
{
    public Animator animStart;
    public Animator animFinish;
    public Animator animMyTurn;

    public bool Visible { get; private set; }
    Transform tm;
    public GameObject objHand;

    void Awake()
    {
        _instance = this;
        tm = transform;
        // The panel is moved to its parent's origin on load, whatever its position in the scene.
        tm.localPosition = Vector3.zero;
    }

    void Start()
    {
        Visible = false;
        gameObject.SetActive(Visible);
    }

    public void Show()
    {
        Visible = true;
        gameObject.SetActive(Visible);
        GameScene.Instance.GameStart();
        GameStart();
        // The hand hint appears only while the first tutorial is unfinished; DicePanel.OnBtnRoll
        // hides it under the same condition.
        if (!UserData.Current.Tutorials[0])
        {
            objHand.SetActive(true);
        }
    }

    public void Hide()
    {
        UIFade.Instance.FadeIn(() =>
            {
                Visible = false;
                gameObject.SetActive(Visible);
                PlayerCamera.Instance.SetCameraState(PlayerCamera.eState.Result);
                ResultScene.Instance.Show();
                GameScene.Instance.Hide();
            });
    }

    public void GoToMain()
    {
        UIFade.Instance.FadeIn(() =>
        {
            PlayerCamera.Instance.SetCameraState(PlayerCamera.eState.Main);
            MainScene.Instance.Show();
            GameScene.Instance.Hide();
            Visible = false;
            gameObject.SetActive(Visible);
            UIFade.Instance.FadeOut(null);
        });
    }

    public void GameStart()
    {
        animStart.gameObject.SetActive(true);
        animFinish.gameObject.SetActive(false);
        animStart.Play("Show");
    }

    public void GameEnd()
    {
        animFinish.gameObject.SetActive(true);
        animFinish.Play("Show");
        HUDPanel.Instance.Hide();
    }

    public void MyTurn()
    {
        animMyTurn.gameObject.SetActive(true);
        animMyTurn.Play("Show");
    }
}
