/*
 * A machine the player puts a held chicken into and then feeds. Touched moves a ChickenTakeable
 * from the hand onto chickenPlace, OnClickButtonManually starts one feeding, OnFinishFood ends it,
 * and QuitChicken empties the slot.
 */
using UnityEngine;

public class TouchableChickenMachine : TouchableElement
{
	public static TouchableChickenMachine instance;

	public bool hasChicken;
	public ChickenBehaviour currentChicken;
	public bool hasFood;
	public bool usedVideo;
	public Transform chickenPlace;
	public GameObject food;

	void Awake()
	{
		instance = this;
	}

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		PlayerController player = PlayersManager.instance.GetCurrentController();
		ChickenTakeable chicken = player.objectOnHand as ChickenTakeable;
		// Touching does nothing when a chicken is already in or the hand holds no ChickenTakeable.
		if (hasChicken || chicken == null)
		{
			return;
		}
		chicken.ClearHand();
		chicken.transform.parent = chickenPlace;
		chicken.transform.localPosition = Vector3.zero;
		// ClearHand only frees the hand and does not reset physics, so the collider is turned back
		// on here while the rigidbody is left as it is.
		chicken.GetComponent<Collider>().enabled = true;
		currentChicken = chicken.ia;
		hasChicken = true;
		currentChicken.OnSetInMachine();
	}

	public void OnClickButtonManually()
	{
		// Feeding needs a chicken and no food already given, so OnFinishFood must run before the
		// next feeding.
		if (!hasChicken || hasFood)
		{
			return;
		}
		currentChicken.EatInMachine();
		hasFood = true;
		food.SetActive(true);
	}

	public void OnFinishFood()
	{
		hasFood = false;
		food.SetActive(false);
	}

	public void QuitChicken()
	{
		hasChicken = false;
		currentChicken = null;
	}
}
