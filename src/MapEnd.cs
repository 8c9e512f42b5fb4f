/*
 * Places the finish line and hands out its three tiles as places, in order of arrival. SetPosition
 * must run before GameStart, because GameStart reuses the stored Index.
 */
using UnityEngine;

public class MapEnd : SSingleton<MapEnd>
{
	public Tile[] tiles;

	private Transform tm;
	private Character[] ranking = new Character[3];

	public float EndPoint { get; private set; }
	public int Ranking { get; private set; }
	public int Color { get; private set; }
	public int Index { get; private set; }

	private void Awake()
	{
		tm = transform;
	}

	public void GameStart()
	{
		Ranking = 0;
		for (int a = 0; a < ranking.Length; ++a) ranking[a] = null;
		// The colour is drawn from 0 to 4, because the integer Range excludes its upper bound.
		Color = UnityEngine.Random.Range(0, 5);
		for (int a = 0; a < 3; ++a)
		{
			// Since a is below 3, a / 3 is always 0, so every tile sits in row Index * 4 and
			// column a. For index 5, this gives columns 0 to 2 of row 20.
			tiles[a].Init(a, a % 3, a / 3 + Index * 4);
		}
	}

	public void SetPosition(int index)
	{
		Index = index;
		Ranking = 0;
		// The finish line sits half a block before index blocks; index 5 gives 28.8.
		EndPoint = Block.Height * index - Block.Height / 2;
		tm.localPosition = new Vector3(0, 0, EndPoint);
		for (int a = 0; a < 3; ++a)
		{
			tiles[a].Init(a, a % 3, a / 3 + index * 4);
			GameScene.Instance.AddTile(a % 3, a / 3 + index * 4, tiles[a]);
		}
	}

	public Tile Finish(Character character)
	{
		character.Ranking = Ranking;
		// Each call takes the next free slot. A fourth call before GameStart resets Ranking goes
		// past the three-entry arrays and throws.
		ranking[Ranking] = character;
		return tiles[Ranking++];
	}

	public Character GetRanking(int index)
	{
		return ranking[index];
	}
}
