using UnityEngine;
using UnityEngine.UI;

public class ColorDice : Die_d6
{
	private const float POWER = 50f;
	private const float SPEED = 30f;
	private static int Count = 0;

	public SpriteRenderer[] color;
	public Image imgResult;
	private Transform tm;

	private float interval;
	private int[] type = new int[6];

	/// <summary>
	/// value is 1 to 6; faces 1 to 5 map to colours 0 to 4, and face 6 maps to this die's own
	/// colour.
	/// </summary>
	public int Type { get { return type[value-1]; } }
	public bool Used { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		tm = transform;

		for(int a = 0;a<5;++a)
		{
			color[a].sprite = SpriteManager.Instance[string.Format("dice_{0}", a)];
			type[a] = a;
		}

		// The shared Count gives each die the next of the five colours for its sixth face: the first
		// die gets 0, the second 1, and the five dice of a reloaded scene start again at 0.
		type[5] = Count % 5;
		color[5].sprite = SpriteManager.Instance[string.Format("dice_{0}", Count++ % 5)];
	}

	protected override void Update()
	{
		base.Update();

		if (value > 0) imgResult.sprite = color[Type].sprite;
	}

	public void Shot(float power)
	{
		Used = false;
		// Dice start 2 units apart on y around Index 2, so Index 0 starts at -4 and Index 4 at 4.
		tm.localPosition = new Vector3(-12f, (Index - 2) * 2f, -2f);
		body.velocity = new Vector3(UnityEngine.Random.Range(SPEED, 60f), 0, UnityEngine.Random.Range(-SPEED, SPEED));
		body.angularVelocity = new Vector3(UnityEngine.Random.Range(-POWER, POWER), UnityEngine.Random.Range(-POWER, POWER), UnityEngine.Random.Range(-POWER, POWER));
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Ground") && Time.time - interval > 1f)
		{
			SoundManager.Instance.Play("hit");
			interval = Time.time;
		}
	}

	public void Use()
	{
		Used = true;
	}
}
