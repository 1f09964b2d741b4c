/*
 * Lets a closed door take a crafted recipe item from the current player's hand. The item is
 * reported to the TV as a chapter item, destroyed, and a message is shown. Any other touch gets
 * the normal open/close handling.
 */
using UnityEngine;
public class ElevatorDoorBehaviour : OpenCloseBehaviour
{
    public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
    {
        if (state == OpenCloseBehaviour.openState.CLOSED
            && PlayersManager.instance.GetCurrentController().hasObjectOnHand
            && PlayersManager.instance.GetCurrentController().objectOnHand.GetComponent<CraftingRecipeBehaviour>())
        {
            // Recipe id 201 is reported as the gum gun, and every other recipe id as the explosive
            // doll.
            if (PlayersManager.instance.GetCurrentController().objectOnHand.GetComponent<CraftingRecipeBehaviour>().id == 201)
            {
                TvBehaviour.instance.UsedGumGunChapterItem();
            }
            else
            {
                TvBehaviour.instance.UsedExplosiveDollChapterItem();
            }
            PlayersManager.instance.GetCurrentController().objectOnHand.GetComponent<CraftingRecipeBehaviour>().OnDestroyItem();

            MessagesManager.instance.ShowMessage("recipe_set_message");
        }
        else
        {
            base.Touched(byPlayer, trapPlayer);
        }
    }
}
