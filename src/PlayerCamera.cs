/*
 * Moves one camera rig between the title, selection, waiting, play and result views.
 * SetCameraState places the rig on the matching scene's transform and plays the matching animator
 * state. LateUpdate then drives the rig per state: it tilts with the gyro on the selection screen
 * and follows the current character's z during play. Target switches the followed character with a
 * one-second glide, and CameraShake jitters the rig briefly around where it stood.
 */
using UnityEngine;

public class PlayerCamera : SSingleton<PlayerCamera>
{
    const float SHAKE_RANGE = 0.05f;
    const float OFFSET = 0f;

    public enum eState
    {
        Title,
        Main,
        Wait,
        Play,
        Result
    }

    public eState State { get; private set; }
    public Camera Camera { get; private set; }

    Transform tm;
    Vector3 position;
    Transform target;
    bool targetChanging;
    Animator animCamera;

    #region Unity On
    void Awake()
    {
        tm = transform;
        // Working copy of the rig position; only z changes while following, so x and y stay where
        // SetCameraState put them.
        position = tm.position;
        Camera = GetComponentInChildren<Camera>();
        animCamera = Camera.GetComponent<Animator>();

        // The rig starts in the Title view, which reads MainScene.Instance, so that scene must
        // already exist.
        SetCameraState(eState.Title);
    }

    void LateUpdate()
    {
        if (State == eState.Main)
        {
            // Device tilt turns the rig about y by up to 3 degrees: gravity.x 0.4 gives 2 degrees,
            // and 0.8 would give 4, clamped to 3.
            tm.eulerAngles = new Vector3(0f, Mathf.Clamp(Input.gyro.gravity.x * 5f, -3f, 3f), 0f);
        }
        else if (State == eState.Play && !targetChanging && target != null)
        {
            position.z = target.position.z;
            tm.position = position;
        }
        else if (State == eState.Result)
        {
        }
    }
    #endregion

    #region Public Method
    public void Target(Character target)
    {
        // The first target is taken at once; later ones glide through AnimTargetChange.
        if (this.target == null)
            this.target = target.transform;
        else
        {
            MovementEffects.Timing.RunCoroutine(AnimTargetChange(target.transform));
        }
    }

    System.Collections.Generic.IEnumerator<float> AnimTargetChange(Transform newTarget)
    {
        targetChanging = true;

        float time = 0f;
        float duration = 1f;
        while (time < duration)
        {
            yield return MovementEffects.Timing.WaitForOneFrame;
            time += MovementEffects.Timing.DeltaTime;
            // The lerp starts from the already moved z and its t grows each frame, so the move
            // slows as it nears the target; the final assignment then lands exactly on it.
            position.z = Mathf.Lerp(position.z, newTarget.position.z, time / duration);
            tm.position = position;
        }
        position.z = newTarget.position.z;
        tm.position = position;

        targetChanging = false;

        // The target is swapped only after the glide, so LateUpdate follows the new character from
        // its arrival.
        target = newTarget;
    }

    public void SetCameraState(eState state)
    {
        State = state;
        // Rotation resets on each state change, clearing any gyro tilt left from the Main view.
        tm.eulerAngles = Vector3.zero;
        switch (state)
        {
            case eState.Title:
                position = MainScene.Instance.transform.position;
                tm.position = position;
                animCamera.Play("title");
                break;
            case eState.Main:
                position = MainScene.Instance.transform.position;
                tm.position = position;
                animCamera.Play("select");
                break;
            case eState.Wait:
                position = GameScene.Instance.transform.position;
                tm.position = position;
                animCamera.Play("wait");
                break;
            case eState.Play:
                position = GameScene.Instance.transform.position;
                tm.position = position;
                animCamera.Play("start");
                break;
            case eState.Result:
                position = ResultScene.Instance.transform.position;
                tm.position = position;
                animCamera.Play("result");
                break;
        }
    }

    public void CameraShake()
    {
        MovementEffects.Timing.RunCoroutine(AnimShake());
    }
    #endregion

    #region Private Method
    System.Collections.Generic.IEnumerator<float> AnimShake()
    {
        float time = 0f;
        float duration = 0.25f;
        // This local copy hides the field and stores the start point, so the shake is undone by
        // returning exactly there.
        Vector3 position = tm.position;
        while (time < duration)
        {
            // Each frame offsets every axis by up to SHAKE_RANGE either way, for 0.25 seconds.
            tm.position = position + new Vector3(UnityEngine.Random.Range(-SHAKE_RANGE, SHAKE_RANGE), UnityEngine.Random.Range(-SHAKE_RANGE, SHAKE_RANGE), UnityEngine.Random.Range(-SHAKE_RANGE, SHAKE_RANGE));
            time += MovementEffects.Timing.DeltaTime;
            yield return MovementEffects.Timing.WaitForOneFrame;
        }
        tm.position = position;
    }
    #endregion
}
