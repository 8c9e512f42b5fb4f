/*
 * Runs the dice part of a turn for Character.Current, whose state drives it. OnBtnRoll moves Ready
 * to Roll and throws all five dice, and Update waits until none is rolling before switching to
 * Move and starting a countdown. OnBtnEnd, called by the button or when the countdown hits zero,
 * moves Move to Wait or, from Finish, hands the turn to the next character. Use and CheckDice let
 * other code spend dice: a die is found by type among the unused ones and then marked used.
 */
using UnityEngine;
using UnityEngine.UI;

public class DicePanel : SSingleton<DicePanel>
{
    const float TIMER = 15;
    const int DICE_COUNT = 5;

    public ColorDice[] dice;
    public Image[] imgStatus;
    public Image[] imgResult;
    public GameObject[] buttons;
    public Slider barTimer;
    public Text txtTimer;
    public Image[] imgDice;
    public GameObject objResult;

    /// <summary>
    /// The dice, imgStatus and imgResult arrays need at least DICE_COUNT entries.
    /// </summary>
    UITweenRotate[] rotate = new UITweenRotate[DICE_COUNT];
    float timer;
    Animator animator;

    void Awake()
    {
        _instance = this;

        // Each die is given its index and its result image, status images start hidden, and each
        // result image's rotate tween is cached for OnBtnRoll and Use.
        for (int i = 0; i < DICE_COUNT; i++)
        {
            dice[i].Init(i);
            dice[i].imgResult = imgResult[i];
            imgStatus[i].color = Color.clear;
            rotate[i] = imgResult[i].GetComponent<UITweenRotate>();
        }
        barTimer.maxValue = TIMER;
        animator = GetComponent<Animator>();

        objResult.SetActive(false);
    }

    void Update()
    {
        if (Character.Current == null)
            return;

        switch (Character.Current.State)
        {
            case Character.eState.Roll:
                // The roll state holds until no die is still rolling.
                bool allStopped = true;
                for (int i = 0; i < DICE_COUNT; i++)
                {
                    if (dice[i].Rolling)
                    {
                        allStopped = false;
                    }
                }
                if (allStopped)
                {
                    // The end button is shown only for the local player; for any other character
                    // the countdown still runs.
                    if (Character.Current == Player.Instance)
                    {
                        buttons[1].SetActive(true);
                    }
                    timer = TIMER;
                    UpdateTimer();
                    Character.Current.SetState(Character.eState.Move);
                    Toggle(false);
                    objResult.SetActive(true);
                }
                break;

            case Character.eState.Move:
                timer -= Time.deltaTime;
                // When the countdown runs out, the turn ends as if the button were pressed.
                // Clamping to zero keeps the display from going negative, and because OnBtnEnd
                // leaves Move, the countdown stops.
                if (timer <= 0.0f)
                {
                    timer = 0.0f;
                    OnBtnEnd();
                }
                UpdateTimer();
                break;
        }
    }

    void UpdateTimer()
    {
        // "N1" gives one decimal, so 14.96 seconds shows as "15.0".
        txtTimer.text = timer.ToString("N1");
        barTimer.value = timer;
    }

    public void OnBtnRoll()
    {
        if (Character.Current.State == Character.eState.Ready)
        {
            buttons[0].SetActive(false);

            SoundManager.Instance.Play("roll");
            Character.Current.SetState(Character.eState.Roll);
            for (int i = 0; i < DICE_COUNT; i++)
            {
                dice[i].Shot(10);
                imgStatus[i].color = Color.clear;
                rotate[i].Restart();
                rotate[i].enabled = true;
            }
            Toggle(true);

            if (!UserData.Current.Tutorials[0])
            {
                GamePanel.Instance.objHand.SetActive(false);
            }
        }
    }

    public void OnBtnEnd()
    {
        if (Character.Current.State == Character.eState.Move)
        {
            buttons[1].SetActive(false);
            Character.Current.SetState(Character.eState.Wait);
            Tile.Clear();
        }
        else if (Character.Current.State == Character.eState.Finish)
        {
            buttons[1].SetActive(false);
            GameScene.Instance.NextCharacter();
            Tile.Clear();
        }
        objResult.SetActive(false);
    }

    public void Use(int index)
    {
        dice[index].Use();
        imgStatus[index].color = Color.white;
        rotate[index].Restart();
        rotate[index].enabled = false;
    }

    /// <summary>
    /// Returns the index of the first unused die showing type, or -1. For example, with types 2, 3,
    /// 2 and die 0 already used, CheckDice(2) returns 2.
    /// </summary>
    public int CheckDice(int type)
    {
        for (int i = 0; i < DICE_COUNT; i++)
        {
            if (!dice[i].Used && dice[i].Type == type)
                return i;
        }
        return -1;
    }

    public void OnBtnTest()
    {
    }

    void Toggle(bool show)
    {
        for (int i = 0; i < imgDice.Length; i++)
        {
            imgDice[i].fillOrigin = show ? 0 : 1;
        }
        animator.Play(show ? "Shot" : "Hide");
    }
}
