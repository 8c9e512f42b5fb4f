/*
 * Drives one board piece. Move frees the old tile, spends the target tile's die through DicePanel
 * and starts a hop toward the tile, or toward the tile MapEnd.Finish returns when the target is a
 * map end. The static Current marks whose turn it is, and SetCurrent hands it over, points the
 * camera and sets Ready. SetState(Wait) asks GameScene for the next character. Set, SetCharacter
 * and GameStart prepare a piece between games, and GameStart must run before any move, since the
 * hop writes to the progress bar.
 */
using MovementEffects;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    public enum eState : int
    {
        Wait = 0,
        Ready,
        Roll,
        Move,
        Finish,
    }

    protected const float OFFSET_Y = 0.5f;
    protected const float JUMP_Y = 1f;

    public Mesh Mesh { get => meshFilter.sharedMesh; }
    public string Name { get; protected set; }
    public eState State { get; protected set; }
    public int X { get; protected set; }
    public int Y { get; protected set; }
    public Tile CurrentTile { get; protected set; }

    public Vector3 Position { get => position; }

    public int Ranking { get; set; }

    // 일단은 강제로 로컬에서 사용
    public static Character Current { get; protected set; }

    protected Vector3 position;
    protected Transform tm;
    protected BoxCollider collider;
    protected Rigidbody body;
    protected MeshFilter meshFilter;
    protected GameObject objCurrent;
    
    protected UIProgressUser progress;


    // 몇번을 굴렸나
    public int RollCount { get; protected set; }

    protected CoroutineHandle animMove;

    protected virtual void Awake()
    {
        tm = transform;
        position = tm.position;

        body = GetComponent<Rigidbody>();
        collider = GetComponent<BoxCollider>();
        meshFilter = GetComponentInChildren<MeshFilter>();
        // Requires a child named "Current"; it is the marker shown only on the piece whose turn it
        // is.
        objCurrent = tm.Find("Current").gameObject;
        objCurrent.SetActive(false);

        State = eState.Wait;
        X = Y = 1;
    }

    // 이동
    public void Move(Tile tile)
    {
        if (CurrentTile != null)
            CurrentTile.CurrentCharacter = null;
        
        DicePanel.Instance.Use(tile.Dice);
        
        X = tile.X;
        Y = tile.Y;

        if (tile.Type != Tile.eType.MapEnd)
        {
            CurrentTile = tile;
            CurrentTile.CurrentCharacter = this;
        }
        else
        {
            CurrentTile = MapEnd.Instance.Finish(this);
            CurrentTile.CurrentCharacter = this;
            SetState(eState.Finish);
        }

        // Killing the previous handle first stops two hop animations from writing the position at
        // once when Move is called again mid-hop.
        Timing.KillCoroutines(animMove);
        animMove = Timing.RunCoroutine(AnimMove(CurrentTile.Position));
    }

    protected IEnumerator<float> AnimMove(Vector3 pos)
    {
        SoundManager.Instance.Play("jump");

        float time = 0f;
        float duration = 0.3f;

        float startY = position.y;
        float endY = pos.y;

        while (time < duration)
        {
            yield return Timing.WaitForOneFrame;
            time += Time.deltaTime;

            float t = time / duration;
            // x and z lerp from the already moved value, so the step eases out instead of moving
            // at constant speed; Lerp clamps t above 1 on the last frame.
            position.x = Mathf.Lerp(position.x, pos.x, t);
            position.z = Mathf.Lerp(position.z, pos.z, t);
            // At t = 0.5, sin is 1, so the height is JUMP_Y 1 plus the midpoint of startY and
            // endY; at t = 0 and t = 1 the bump is OFFSET_Y 0.5.
            position.y = Mathf.Lerp(OFFSET_Y, JUMP_Y, Mathf.Sin(t * Mathf.PI)) + Mathf.Lerp(startY, endY, t);
            tm.position = position;

            progress.SetPos(tm.localPosition.z);
        }

        // The last frame is replaced by an exact snap onto pos with y = endY, and then MoveEnd
        // lets subclasses react.
        position = pos;
        position.y = endY;
        tm.position = position;

        MoveEnd();
    }

    protected virtual void MoveEnd()
    {
    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Coin"))
        {
            var coin = collider.GetComponent<Coin>();
            if (!coin.Used)
            {
                SoundManager.Instance.Play("coin");
                coin.Hide();
            }
        }
    }

    // 상태
    public virtual void SetState(eState state)
    {
        State = state;

        switch (State)
        {
            case eState.Wait:
                GameScene.Instance.NextCharacter();
                break;

            case eState.Finish:
                break;

            case eState.Roll:
                // RollCount counts entries into Roll, and SetCharacter resets it to 0.
                RollCount++;
                break;
        }
    }

    public static void SetCurrent(Character character)
    {
        if (Current != null)
            Current.objCurrent.SetActive(false);

        Current = character;
        PlayerCamera.Instance.Target(Current);

        Current.SetState(eState.Ready);
        Current.objCurrent.SetActive(true);
    }

    public void GameStart(UIProgressUser progress)
    {
        this.progress = progress;
        this.progress.SetPos(0);

        position = tm.position;
        this.progress.Name = Name;
    }

    public virtual void Set(int index)
    {
        State = eState.Wait;
        X = Y = 1;
        CurrentTile = null;

        // Spawns each piece 10 units up, shifted one unit left per index (index 0 at x 1, index 2
        // at x -1); the fall ends in OnCollisionEnter, which makes the body kinematic again.
        tm.localPosition = new Vector3(1 - (1 * index), 10, 0);
        position = tm.position;
    }

    protected void OnCollisionEnter(Collision collision)
    {
        SoundManager.Instance.Play("land");
        body.isKinematic = true;
    }

    public virtual void SetCharacter(Mesh mesh, string name)
    {
        RollCount = 0;
        objCurrent.SetActive(false);
        meshFilter.sharedMesh = mesh;
        Name = name;
        body.isKinematic = false;
    }
}
