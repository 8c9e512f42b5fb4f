/*
 * Drives the main menu. It feeds the friends scroller as its delegate and starts a game in single
 * or multi mode. Both play buttons set IsSingle, hide the button animations and fade in. StartGame
 * then runs after the fade, swaps the main scene for GameScene with the waiting panel, and fades
 * back out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SoldeFen;
using EnhancedUI.EnhancedScroller;

public class MainPanel : SSingleton<MainPanel>, IEnhancedScrollerDelegate
{
    public EnhancedScrollerCellView cell;
    public EnhancedScroller scroller;
    public Animator[] buttons;
    public GameObject objHand;
    Transform tm;

    public bool IsSingle { get; private set; }

    void Awake()
    {
        _instance = this;
        tm = transform;
        tm.localPosition = Vector3.zero;
        scroller.Delegate = this;
    }

    void Start()
    {
        gameObject.SetActive(false);
        if (!UserData.Current.Tutorials[0])
        {
            objHand.SetActive(true);
        }
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return UserData.Current.FriendsCount;
    }

    /// <summary>
    /// Every cell gets the same size. Below five friends the size grows as the list shrinks, e.g. 3
    /// friends give 1250 - 600 = 650 each; from five friends on it is 250.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        if (UserData.Current.FriendsCount < 5)
            return 1250 - UserData.Current.FriendsCount * 200;
        return 250;
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        // The scroller supplies a view of the one cell prefab for every row.
        return scroller.GetCellView(cell);
    }

    public void Show()
    {
        buttons[0].Play("Show");
        buttons[1].Play("Show");
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnBtnSinglePlay()
    {
        // selected Single Mode
        IsSingle = true;

        SoundManager.Instance.Play("start");
        UIFade.Instance.FadeIn(StartGame);
        buttons[0].Play("Hide");
        buttons[1].Play("Hide");

        if (!UserData.Current.Tutorials[0])
        {
            objHand.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike single play, this path leaves the tutorial hand as it is.
    /// </summary>
    public void OnBtnMultyPlay()
    {
        // selected Multy Mode
        IsSingle = false;

        SoundManager.Instance.Play("start");
        UIFade.Instance.FadeIn(StartGame);
        buttons[0].Play("Hide");
        buttons[1].Play("Hide");
    }

    void StartGame()
    {
        CharacterManager.Instance.gameObject.SetActive(false);
        MainScene.Instance.gameObject.SetActive(false);

        GameScene.Instance.Show();
        MainPanel.Instance.Hide();

        WaitingPanel.Instance.Show();
        PlayerCamera.Instance.SetCameraState(PlayerCamera.eState.Wait);

        UIFade.Instance.FadeOut(null);
    }

    public void Reload()
    {
        // Rebuilds the cells from the current friend count.
        scroller.ReloadData(1f);
    }
}
