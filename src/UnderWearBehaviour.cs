using UnityEngine;

/// <summary>
/// Touching it hands the touch on to the linked takeable item and then hides this object.
/// </summary>
public class UnderWearBehaviour : TouchableElement {

	public TakeableObject totakeItem;

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		totakeItem.Touched(byPlayer, trapPlayer, null);
		this.gameObject.SetActive(false);
	}
}
