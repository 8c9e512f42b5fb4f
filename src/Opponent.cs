/*
 * Drives a computer-controlled character. Entering Ready presses roll after half a second.
 * Entering Move starts AutoMove, and MoveEnd starts it again, so moves chain one after another
 * until the turn ends.
 */
using UnityEngine;
using System.Collections.Generic;
using MovementEffects;

public class Opponent : Character
{
	public override void SetState(eState state)
	{
		base.SetState(state);

		switch (State)
		{
		case Character.eState.Ready:
			Timing.RunCoroutine(DelayedRoll());
			break;
		case Character.eState.Move:
			Timing.RunCoroutine(AutoMove());
			break;
		}
	}

	IEnumerator<float> DelayedRoll()
	{
		yield return Timing.WaitForSeconds(0.5f);
		DicePanel.Instance.OnBtnRoll();
	}

	IEnumerator<float> AutoMove()
	{
		// The turn ends when the character has finished, when GameScene rejects its cell, or when
		// no movable tile exists.
		if (State == Character.eState.Finish || !GameScene.Instance.Check(X, Y))
		{
			DicePanel.Instance.OnBtnEnd();
		}
		else
		{
			Tile tile = Tile.GetRandomMovable();
			if (tile != null)
			{
				// The short pause spaces out consecutive automatic moves.
				yield return Timing.WaitForSeconds(0.1f);
				Move(tile);
			}
			else DicePanel.Instance.OnBtnEnd();
		}
	}

	protected override void MoveEnd()
	{
		base.MoveEnd();

		Timing.RunCoroutine(AutoMove());
	}
}
