/*
 * Removes the nail when the player holds object 30: it plays a removal sound, tells the linked
 * blocker (if any) and deactivates itself; otherwise it shows the "need_hammer" message.
 */
using UnityEngine;

public class ClavoBehaviour : TouchableElement {

	public TrapDoorBlockerBehaviour blocker;

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		if (PlayersManager.instance.HasObject (30)) {
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3 ("remove_nail", transform.position);
			if (blocker) {
				blocker.OnRemovedClavo (transform);
			}
			gameObject.SetActive (false);
		} else {
			MessagesManager.instance.ShowMessage("need_hammer");
		}
	}
}
