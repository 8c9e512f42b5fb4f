/*
 * Lays out one block of tiles along the z axis and registers each tile with the game scene, using
 * grid coordinates derived from the tile's child order and the block index.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public const float Height = 6.4f;
    private const string FORMAT_NAME = "Block{0:00}";

    public int Index { get; private set; }

    [SerializeField]
    public Transform tmTiles;

    private Tile[] tiles;
    private Transform tm;

    public void Init(int index)
    {
        Index = index;

        if (tm == null)
        {
            tm = transform;
            tiles = tmTiles.GetComponentsInChildren<Tile>();
        }

        // Blocks stack every 6.4 units, so block 3 sits at z 19.2.
        tm.localPosition = new Vector3(0, 0, Height * index);

        name = string.Format(FORMAT_NAME, index);

        int count = tiles.Length;
        for (int i = 0; i < count; i ++)
        {
            // Tiles run three per row, so with index 2 child 7 gets x = 7 % 3 = 1 and y = 7 / 3 +
            // 2 * 4 = 10; each block covers four rows.
            tiles[i].Init(i, i % 3, (i / 3) + (index * 4));
            GameScene.Instance.AddTile(i % 3, (i / 3) + (index * 4), tiles[i]);
        }
    }

    public void ChangeColor()
    {
        int count = tiles.Length;
        for (int i = 0; i < count; i++)
        {
            tiles[i].Init(i, i % 3, (i / 3) + (Index * 4));
        }
    }
}
