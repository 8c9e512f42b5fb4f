/*
 * Runs the title screen: it picks the Korean or default sprite pair for the two title renderers.
 * After End is called it waits for a touch, then plays the title sound, moves the camera to the
 * selection view and plays the closing animation once.
 */
using UnityEngine;

public class TitleScene : MonoBehaviour
{
    public enum eState
    {
        Play,
        Wait,
        End
    }

    public GameObject btnTapToPlay;

    public SpriteRenderer[] renderer;
    public Sprite[] sprites;

    public eState State { get; private set; }

    Animator animator;

    #region Unity On
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        if(Application.systemLanguage == SystemLanguage.Korean)
        {
            // Sprites 2 and 3 are the Korean pair, and 0 and 1 are used for every other language.
            renderer[0].sprite = sprites[2];
            renderer[1].sprite = sprites[3];
        }
        else
        {
            renderer[0].sprite = sprites[0];
            renderer[1].sprite = sprites[1];
        }
    }

    void Update()
    {
        // Touches count only in the Wait state, and moving to End right after stops the next frame
        // from firing again.
        if(State == eState.Wait && Input.touchCount > 0)
        {
            SoundManager.Instance.Play("title");
            State = eState.End;
            PlayerCamera.Instance.SetCameraState(PlayerCamera.eState.Main);
            animator.Play("End");
        }
    }
    #endregion

    #region Public Method 
    public void End()
    {
        // Until this runs, State keeps its default, Play, and touches are ignored.
        State = eState.Wait;
    }
    #endregion
}
