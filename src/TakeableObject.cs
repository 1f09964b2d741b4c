using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// An item the player takes into the hand. While held it is kinematic, its collider is off and it
/// follows the hand; released, physics takes it back.
/// </summary>
public class TakeableObject : TouchableElement
{
	public int id;
	public Rigidbody rb;
	public float noiseDistance = 5f;
	[SoundGroup]
	public string fallSound = "";
	public float minForceForPlayingSound = 1f;

	public override void Initialize()
	{
		base.Initialize();
		if (rb == null)
		{
			rb = GetComponent<Rigidbody>();
		}
	}

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		PlayerController player = PlayersManager.instance.GetCurrentController();
		if (player.hasObjectOnHand)
		{
			player.objectOnHand.Release();
		}
		transform.parent = player.hand;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		SetPhysics(false);
		player.objectOnHand = this;
		player.hasObjectOnHand = true;
		TipsManager.instance.OnTakeItem(id);
		// The current chapter ends when its mask piece is taken (the aim game's piece when it has none).
		TvBehaviour tv = TvBehaviour.instance;
		if (tv != null && tv.playingChapter && (tv.currentChapter.maskPieceToCollect != null ? tv.currentChapter.maskPieceToCollect == gameObject : MiniGameLogicBehaviour.instance != null && MiniGameLogicBehaviour.instance.maskPiece == this))
		{
			DeActivateItem();
			tv.ChapterCompleted();
		}
	}

	/// <summary>
	/// Drops the item from the hand, then OnReleaseItem runs.
	/// </summary>
	public virtual void Release()
	{
		Drop();
		OnReleaseItem();
	}

	public virtual void OnReleaseItem()
	{
	}

	/// <summary>
	/// Drops the item when the player dies; OnReleaseItem is not called.
	/// </summary>
	public virtual void ReleaseOnDied()
	{
		Drop();
	}

	public virtual void OnEnterHide()
	{
	}

	public virtual void OnExitHide()
	{
	}

	public virtual void OnStartFire()
	{
	}

	/// <summary>
	/// The item is used up: it leaves the hand and the scene.
	/// </summary>
	public void OnDestroyItem()
	{
		ClearHand();
		TipsManager.instance.OnUsedItem(id);
		Destroy(gameObject);
	}

	public void DeActivateItem()
	{
		ClearHand();
		gameObject.SetActive(false);
	}

	void Drop()
	{
		ClearHand();
		transform.parent = null;
		SetPhysics(true);
	}

	/// <summary>
	/// Takes the item out of the current player's hand, where it is.
	/// </summary>
	public void ClearHand()
	{
		PlayerController player = PlayersManager.instance.GetCurrentController();
		if (player.objectOnHand == this)
		{
			player.objectOnHand = null;
			player.hasObjectOnHand = false;
		}
	}

	void SetPhysics(bool free)
	{
		if (rb != null)
		{
			rb.isKinematic = !free;
		}
		Collider col = GetComponent<Collider>();
		if (col != null)
		{
			col.enabled = free;
		}
	}
}
