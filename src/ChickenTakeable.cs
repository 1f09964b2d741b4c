/*
 * Ties pick-up and release to the chicken's AI. Taking the chicken calls OnTakeChicken first,
 * while releasing it or dropping it on death clears onHands, re-enables movement and restarts the
 * AI loop.
 */
using UnityEngine;

public class ChickenTakeable : TakeableObject
{
	public ChickenBehaviour ia;
	public bool taken;

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		
		ia.OnTakeChicken();
		base.Touched(byPlayer, trapPlayer);
	}

	public override void OnReleaseItem()
	{
		base.OnReleaseItem();
		ia.onHands = false;
		ia.canMove = true;
		ia.StartIA();
	}

	public override void ReleaseOnDied()
	{
		base.ReleaseOnDied();
		ia.onHands = false;
		ia.canMove = true;
		ia.StartIA();
	}

}
