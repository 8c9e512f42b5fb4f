/*
 * Runs the match scene: it sets up the board's blocks, coins and three character slots, and moves
 * turns from one character to the next. Show fills slot 0 with the player's chosen character. The
 * other slots are filled either by the timed single-player coroutine or by JoinUser as remote
 * players arrive, and the waiting panel closes once all are in. GameStart resets characters, coins
 * and decor meshes and gives the turn to slot 0. Update turns a touch on a movable tile into a
 * player move. Tiles register into a grid through AddTile, and Check uses that grid to test the
 * cells ahead of a position.
 */
using UnityEngine;

public class GameScene : SSingleton<GameScene>
{
    const string TAG_SINGLE = "tag_single";

    public GameObject prefab;

    public Material[] materials;
    public Mesh[] meshes;

    public Character[] characters;
    int currentCharacter;

    /// <summary>
    /// Grid of tiles indexed [x, y], filled only through AddTile; cells never registered stay null.
    /// </summary>
    Tile[,] tiles = new Tile[100, 100];
    Block[] blocks;
    Transform tm;
    int layer;

    Coin[] coins;

    public MeshFilter[] animals;

    int users;

    #region Unity On
    void Awake()
    {
        _instance = this;

        tm = transform;
        // Bit mask of the "Tile" and "UI" layers, so the raycast in Update can hit only colliders
        // on those two layers.
        layer = (1 << LayerMask.NameToLayer("Tile")) | (1 << LayerMask.NameToLayer("UI"));
        coins = GetComponentsInChildren<Coin>();
        blocks = GetComponentsInChildren<Block>();

        for (int i = 0; i < blocks.Length; i++)
        {
            // Each block gets its position in the GetComponentsInChildren order as its index.
            blocks[i].Init(i);
        }

        // The scene starts hidden, and Show activates it; since the object is inactive, Unity
        // defers Start until that first activation.
        gameObject.SetActive(false);
    }

    void Start()
    {
        // The map end is placed from the block count, so it sits past the last block.
        MapEnd.Instance.SetPosition(blocks.Length);
    }
    #endregion

    #region Public Method
    public void Show()
    {
        gameObject.SetActive(true);

        for (int i = 0; i < blocks.Length; i++)
        {
            blocks[i].ChangeColor();
        }

        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].Set(i);
        }

        // users counts filled slots; the post-increment fills slot 0 and leaves users at 1, so the
        // next join goes to slot 1.
        users = 0;
        characters[users++].SetCharacter(UICharacterSelectItem.Current.Mesh, UICharacterSelectItem.Current.Name);

        if (MainPanel.Instance.IsSingle)
        {
            // The tag lets Hide stop this coroutine with KillCoroutines.
            MovementEffects.Timing.RunCoroutine(AnimSingle(), TAG_SINGLE);
        }
        else
        {

        }
    }

    public void Hide()
    {
        if (MainPanel.Instance.IsSingle)
        {
            MovementEffects.Timing.KillCoroutines(TAG_SINGLE);

        }
        else
        {
            GPGSManager.Instance.LeaveRoom();
        }
        GamePanel.Instance.gameObject.SetActive(false);

        gameObject.SetActive(false);
    }

    System.Collections.Generic.IEnumerator<float> AnimSingle()
    {
        // Slots 1 and 2 are filled one second apart with random characters, and a third second
        // passes before the waiting panel closes.
        yield return MovementEffects.Timing.WaitForSeconds(1f);
        var data = DataManager.Instance.Character.GetData(MainScene.Instance.GetCharacterIndex());
        characters[1].SetCharacter(MainScene.Instance.GetCharacter(data.path), data.name);

        yield return MovementEffects.Timing.WaitForSeconds(1f);
        data = DataManager.Instance.Character.GetData(MainScene.Instance.GetCharacterIndex());
        characters[2].SetCharacter(MainScene.Instance.GetCharacter(data.path), data.name);

        yield return MovementEffects.Timing.WaitForSeconds(1f);
        WaitingPanel.Instance.Hide();
    }

    public void JoinUser(int index)
    {
        var data = DataManager.Instance.Character.GetData(index);
        // Each join fills the next free slot, and the third filled slot, counting the local
        // player, closes the waiting panel.
        characters[users++].SetCharacter(MainScene.Instance.GetCharacter(data.path), data.name);
        if(users == 3)
        {
            WaitingPanel.Instance.Hide();
        }
    }

    public void GameStart()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            // Character i starts from progress slot i, so characters and progress entries must
            // line up by index.
            characters[i].GameStart(UIProgress.Instance.GetProgress(i));
        }

        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].GameStart();
        }

        for(int i = 0; i < animals.Length; i++)
        {
            // Each decorative filter gets its mesh from a separate GetAnimal call.
            animals[i].sharedMesh = CharacterManager.Instance.GetAnimal();
        }

        currentCharacter = 0;
        Character.SetCurrent(characters[currentCharacter]);

        MapEnd.Instance.GameStart();
    }

    void Generate()
    {
        Block block = Instantiate(prefab).GetComponent<Block>();
        block.transform.SetParent(tm);
    }
    #endregion

    #region Private Method
    void Update()
    {
        // Touches are handled only while the local player holds the turn and is in the Move state.
        if (Character.Current == Player.Instance && Player.Instance.State == Character.eState.Move)
        {
            // The touch must be just beginning and not over a UI element, so tapping buttons never
            // moves the player.
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, float.MaxValue, layer))
                {
                    // A hit on a UI-layer collider fails this tag test, so it blocks the tap
                    // instead of passing through to a tile behind it.
                    if (hit.collider.CompareTag("Tile"))
                    {
                        Tile tile = hit.collider.GetComponent<Tile>();
                        if (tile.IsMovable)
                        {
                            Player.Instance.Move(tile);
                        }
                    }
                }
            }
        }
    }

    public void AddTile(int x, int y, Tile tile)
    {
        tiles[x, y] = tile;
    }

    /// <summary>
    /// Clears earlier tile marks, then runs Check on the tiles ahead of a position in the
    /// three-column board (x is 0, 1 or 2) and returns true if any of them reports true. Any other
    /// x returns false after the clear.
    /// </summary>
    public bool Check(int x, int y)
    {
        bool isOn = false;
        Tile.Clear();
        switch (x)
        {
            case 0:
                // The |= on bools does not short-circuit, so every neighbour's Check runs even
                // after one has already returned true.
                isOn |= tiles[x, y + 1].Check();
                isOn |= tiles[x + 1, y].Check();
                // When the tile ahead is the map end, the whole next row counts as reachable. From
                // column 0 that adds x+1 and x+2 in row y+1.
                if(tiles[x, y + 1].Type == Tile.eType.MapEnd)
                {
                    isOn |= tiles[x + 1, y + 1].Check();
                    isOn |= tiles[x + 2, y + 1].Check();
                }
                break;
            case 1:
                // The middle column reaches the three tiles of the next row.
                isOn |= tiles[x - 1, y + 1].Check();
                isOn |= tiles[x, y + 1].Check();
                isOn |= tiles[x + 1, y + 1].Check();
                break;
            case 2:
                isOn |= tiles[x - 1, y].Check();
                isOn |= tiles[x, y + 1].Check();
                if (tiles[x, y + 1].Type == Tile.eType.MapEnd)
                {
                    isOn |= tiles[x - 1, y + 1].Check();
                    isOn |= tiles[x - 2, y + 1].Check();
                }
                break;
        }
        return isOn;
    }

    public void NextCharacter()
    {
        int finishCnt = 0;
        int nextCharacter = -1;
        // Steps the turn forward three times and keeps the first character that has not finished.
        // With three characters the steps visit the other two and then the current one. Example:
        // current 0, character 1 finished, 2 not: step to 1 (finishCnt 1), step to 2 (kept), step
        // to 0, and the turn passes to 2.
        for(int i = 0; i < 3; i++)
        {
            currentCharacter = (currentCharacter + 1) % characters.Length;
            if(characters[currentCharacter].State != Character.eState.Finish)
            {
                if(nextCharacter == -1)
                {
                    nextCharacter = currentCharacter;
                }
            }
            else
            {
                finishCnt++;
            }
        }
        currentCharacter = nextCharacter;
        
        // Two finished characters leave one still playing; that one is handed to MapEnd.Finish and
        // the game ends without passing the turn.
        if(finishCnt == 2)
        {
            MapEnd.Instance.Finish(characters[currentCharacter]);
            GamePanel.Instance.GameEnd();
        }
        else
        {
            Character.SetCurrent(characters[currentCharacter]);
        }
    }
    #endregion
}
