/*
 * Acts as one item of the character selection carousel. Init records its index and display name
 * and registers its mesh with MainScene under the GameObject's name. Each frame the item turns to
 * face the swipe direction, hides its renderer when far from the centre, and selects itself when
 * near x = 0. It then scales up, plays a sound, updates the name label and becomes the static
 * Current and Selected.
 */
using UnityEngine;

public class UICharacterSelectItem : MonoBehaviour
{
    const float THRESHOLD_ACTIVE = 5f;
    static Vector3 SIZE_NORMAL = Vector3.one;
    static Vector3 SIZE_SELECTED = Vector3.one * 1.5f;

    /// <summary>
    /// Shared across all items: the last item selected, with its index held in Selected.
    /// </summary>
    public static UICharacterSelectItem Current { get; private set; }
    public static int Selected { get; private set; }

    public int Index { get; private set; }
    public Mesh Mesh { get; private set; }
    public string Name { get; private set; }

    #region Public Method
    public void Init(int index)
    {
        Index = index;

        Name = DataManager.Instance.Character.GetData(index).name;

        // Transform and starting angle are cached only on the first Init, so a later Init keeps
        // the original rotation.
        if (tm == null)
        {
            tm = transform;
            angle = tm.localEulerAngles;
        }

        renderer = GetComponent<Renderer>();
        Mesh = GetComponent<MeshFilter>().sharedMesh;
        // The key is the GameObject name, not the display Name read above.
        MainScene.Instance.AddMesh(name, Mesh);
    }

    public void Show(int i)
    {
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
            // Shown item i sits at x = -i * OFFSET_X, matching the carousel offset used in
            // MainScene.OnValueChanged.
            tm.localPosition = new Vector3(-i * MainScene.OFFSET_X, 0f, 0f);
        }
    }
    #endregion

    #region Private Method
    Transform tm;
    Vector3 angle;
    bool selected;
    Renderer renderer;
    bool activated = true;

    void Update()
    {
        float posX = Mathf.Abs(tm.position.x);
        // Past one spacing from centre the item faces Forward; nearer, it turns toward twice
        // Forward. With Forward 90, posX 0.65 gives t 0.5 and an angle of 135.
        angle.y = posX > MainScene.OFFSET_X ? MainScene.Instance.Forward : Mathf.Lerp(MainScene.Instance.Forward * 2f, MainScene.Instance.Forward, posX / MainScene.OFFSET_X);
        tm.localEulerAngles = angle;

        // Renderers beyond THRESHOLD_ACTIVE in x are switched off and come back on within range.
        if(activated && posX > THRESHOLD_ACTIVE)
        {
            activated = false;
            renderer.enabled = activated;
        }
        else if(!activated && posX < THRESHOLD_ACTIVE)
        {
            activated = true;
            renderer.enabled = activated;
        }

        if (activated)
        {
            // posX is an absolute value, so this tests for a world x within OFFSET_X_HALF of 0.
            if (!selected && posX > -MainScene.OFFSET_X_HALF && posX < MainScene.OFFSET_X_HALF)
            {
                Select(true);
            }
            else if (selected)
            {
                if (posX <= -MainScene.OFFSET_X_HALF || posX >= MainScene.OFFSET_X_HALF)
                {
                    Select(false);
                }
            }
        }
    }

    void Select(bool isOn)
    {
        selected = isOn;
        MovementEffects.Timing.RunCoroutine(AnimScale(selected));

        // Sound, name label and Selected change only when a different item becomes selected, so
        // reselecting Current does nothing more than scale.
        if (Current != this && selected)
        {
            Current = this;
            SoundManager.Instance.Play("selected");
            MainScene.Instance.SetCharacterName(DataManager.Instance.Character.GetData(Index).name);
            Selected = Index;
        }
    }

    System.Collections.Generic.IEnumerator<float> AnimScale(bool up)
    {
        float time = 0f;
        float duration = 0.2f;
        while (time < duration)
        {
            yield return MovementEffects.Timing.WaitForOneFrame;
            time += MovementEffects.Timing.DeltaTime;
            // Lerps from the current scale each frame, so it eases over 0.2 seconds and then snaps
            // to the exact size.
            tm.localScale = Vector3.Lerp(tm.localScale, up ? SIZE_SELECTED : SIZE_NORMAL, time / duration);
        }
        tm.localScale = up ? SIZE_SELECTED : SIZE_NORMAL;
    }
    #endregion
}
