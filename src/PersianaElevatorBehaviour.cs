using UnityEngine;

/// <summary>
/// The elevator's shutter: it opens and closes only once a chapter let it be used.
/// </summary>
public class PersianaElevatorBehaviour : OpenCloseBehaviour
{
	public bool canUse;

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		if (canUse)
		{
			base.Touched(byPlayer, trapPlayer);
		}
		else if (byPlayer)
		{
			MessagesManager.instance.ShowMessage("elevator_locked_message");
		}
	}
}
