/*
 * The human-controlled character, with a static Instance that is set in Awake and made current
 * there.
 */
using UnityEngine;
using MovementEffects;

public class Player : Character
{
	public static Player Instance { get; private set; }

	protected override void Awake()
	{
		base.Awake();

		Instance = this;
		SetCurrent(this);
	}

	public override void SetState(eState state)
	{
		base.SetState(state);

		switch (State)
		{
		case Character.eState.Ready:
			DicePanel.Instance.buttons[0].SetActive(true);
			// MyTurn is shown only when rolls remain.
			if (RollCount > 0) GamePanel.Instance.MyTurn();
			break;
		case Character.eState.Move:
			// If GameScene rejects the current cell, the turn ends straight away, before any move.
			if (!GameScene.Instance.Check(X, Y)) DicePanel.Instance.OnBtnEnd();
			break;
		}
	}

	protected override void MoveEnd()
	{
		base.MoveEnd();

		// After each move, the turn ends if the character finished or its cell fails the check.
		// Otherwise the player keeps moving.
		if (State == Character.eState.Finish || !GameScene.Instance.Check(X, Y))
		{
			DicePanel.Instance.OnBtnEnd();
		}
	}

	protected override void OnTriggerEnter(Collider collider)
	{
		if (collider.CompareTag("Coin"))
		{
			// A coin adds to the saved count only while Used is false. After Hide sets it, later
			// triggers add nothing.
			if (!collider.GetComponent<Coin>().Used) UserData.Current.Coin++;
		}

		base.OnTriggerEnter(collider);
	}
}
