/*
 * A takeable recipe that closes the TV drawer on its first pick-up after Initialize; every touch
 * shows the recipe message.
 */
using UnityEngine;

public class CraftingRecipeBehaviour : TakeableObject {
	public bool inDrawer = true;

	public override void Initialize()
	{
		inDrawer = true;
		base.Initialize ();
	}

	public override void Touched (bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		base.Touched (byPlayer, trapPlayer);
		if (inDrawer) {
			inDrawer = false;
			TvBehaviour.instance.CloseDrawer ();
		}
		MessagesManager.instance.ShowMessage ("item_recipe_message");
	}
}
