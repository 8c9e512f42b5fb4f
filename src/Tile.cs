/*
 * Represents one board cell with a color, grid coordinates and a movability flag. Init picks the
 * color by tile type and shows the matching mesh from GameScene. Check decides whether the current
 * dice can reach the cell and records movable tiles in a static list, which Clear resets and
 * GetRandomMovable samples. Occupancy is a back-link to a Character and counts as stale once that
 * character's CurrentTile points elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tile : MonoBehaviour
{
    public enum eType : int
    {
        Color = 0,
        Obstacle,
        MapEnd,
    }

    private static List<Tile> movableTiles = new List<Tile>();

    [SerializeField]
    public SpriteRenderer icon;

    private Transform tm;
    private MeshRenderer renderer;
    private MeshFilter meshFilter;

    [SerializeField]
    private eType type;
    public eType Type { get => type; private set => type = value; }

    public Vector3 Position { get => tm.position; }
    public int X { get; private set; }
    public int Y { get; private set; }
    public int Color { get; private set; }
    public int Dice { get; private set; }

    public bool IsMovable { get; private set; }

    private Character currentCharacter;

    // 이동 판단시 사용될 플레이어
    public Character CurrentCharacter 
    {
        get
        {
            // Drops the link once the character is elsewhere, so resetting a character through
            // Set, which nulls its CurrentTile without touching the tile, also frees the tile.
            if (currentCharacter != null && currentCharacter.CurrentTile != this)
                currentCharacter = null;

            return currentCharacter;
        }
        set
        {
            currentCharacter = value;
        }
    }

    private void Awake()
    {
        tm = transform;
    }

    public void Init(int index, int x, int y)
    {
        if (renderer == null)
            renderer = GetComponent<MeshRenderer>();

        if (meshFilter == null)
            meshFilter = GetComponent<MeshFilter>();

        switch (Type)
        {
            case eType.Obstacle:
                Color = 5;
                break;
            case eType.MapEnd:
                Color = MapEnd.Instance.Color;
                break;
            case eType.Color:
                // Int Random.Range gives 0 to 4, so color tiles use colors 0-4 and index 5 is left
                // to obstacles; GameScene.meshes therefore needs at least six entries.
                Color = Random.Range(0, 5);
                break;
        }

        meshFilter.sharedMesh = GameScene.Instance.meshes[Color];
        icon.gameObject.SetActive(false);

        X = x;
        Y = y;
    }

    public bool Check()
    {
        if (Type == eType.Obstacle)
            return false;

        if (CurrentCharacter != null)
            return false;

        // CheckDice returns -1 when no die matches this color; any other value is kept as Dice for
        // Character.Move to spend.
        Dice = DicePanel.Instance.CheckDice(Color);
        var movable = (Dice != -1);

        IsMovable = movable;
        icon.gameObject.SetActive(movable);

        if (movable)
            movableTiles.Add(this);

        return movable;
    }

    /// <summary>
    /// Clear must run between rounds of Check, because Check appends to the list without looking
    /// for duplicates.
    /// </summary>
    public static void Clear()
    {
        int count = movableTiles.Count;
        for (int i = 0; i < count; i ++)
        {
            var tile = movableTiles[i];
            tile.IsMovable = false;
            tile.icon.gameObject.SetActive(false);
            tile.Dice = -1;
        }

        movableTiles.Clear();
    }

    public static Tile GetRandomMovable()
    {
        if (movableTiles.Count == 0)
            return null;

        return movableTiles[Random.Range(0, movableTiles.Count)];
    }
}
