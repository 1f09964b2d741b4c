/*
 * Turns the aim game's gun into a takeable item. Taking it tells the game logic it is held, and
 * releasing it does so only while the game is enabled. Firing hits whatever target the view looks
 * at, and Finish returns the gun to its place.
 */
using UnityEngine;

public class MiniGameGunBehaviour : TakeableObject
{
	public static MiniGameGunBehaviour instance;

	public Transform place;

	void Awake()
	{
		instance = this;
	}

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		base.Touched(byPlayer, trapPlayer);
		MiniGameLogicBehaviour.instance.OnHoldGun();
	}

	public override void OnReleaseItem()
	{
		base.OnReleaseItem();
		if (MiniGameLogicBehaviour.instance.minigameEnabled)
		{
			MiniGameLogicBehaviour.instance.OnReleaseGun();
		}
	}

	public override void OnStartFire()
	{
		Transform look = SimpleSmoothMouseLook.instance.transform;
		RaycastHit hit;
		// The ray starts at the look camera, has no length limit and reports the first collider
		// hit, so any object in front blocks the target behind it.
		if (Physics.Raycast(look.position, look.forward, out hit))
		{
			MinigameTargetComponent target = hit.collider.GetComponent<MinigameTargetComponent>();
			if (target != null)
			{
				target.OnHit();
			}
		}
	}

	/// <summary>
	/// Puts the gun back in its place, out of the hand; OnReleaseGun has already run.
	/// </summary>
	public void Finish()
	{
		// Releases the gun only when the current player holds it, then parents it to place with a
		// zero local pose.
		if (PlayersManager.instance.GetCurrentController().objectOnHand == this)
		{
			Release();
		}
		transform.parent = place;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
}
