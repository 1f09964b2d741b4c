/*
 * Toggles a door or drawer by tweening the local rotation of trans between its starting pose and
 * openedAngles over time seconds, and plays the matching sound.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

/// <summary>
/// A door or drawer: touched, a closed one opens and an open one closes. A CLOSED_FOREVER one
/// stays shut.
/// </summary>
public class OpenCloseBehaviour : TouchableElement
{
	public enum openState
	{
		OPENED,
		CLOSED,
		CLOSED_FOREVER
	}

	public openState state = openState.CLOSED;
	public openState startingState = openState.CLOSED;
	public objectType type = objectType.DOOR;
	public Transform trans;
	public Vector3 openedAngles = new Vector3(0, 90, 0);
	public float time = 0.5f;
	[SoundGroup]
	public string openSound = "door_open";
	[SoundGroup]
	public string closeSound = "door_close";

	Vector3 closedAngles;

	public override void Initialize()
	{
		base.Initialize();
		if (trans == null)
		{
			trans = transform;
		}
		// The closed pose is whatever trans holds when Initialize runs, so closing always returns
		// to that pose and not to zero.
		closedAngles = trans.localEulerAngles;
		state = startingState;
	}

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		if (state == openState.CLOSED_FOREVER)
		{
			// Only a player's touch shows the message; other callers get a silent no-op, and the
			// door neither moves nor plays a sound.
			if (byPlayer)
			{
				MessagesManager.instance.ShowMessage("door_closed_forever_message");
			}
			return;
		}
		// Killing a running tween lets a touch in mid-swing turn back from the current angle,
		// rather than letting two rotations fight.
		trans.DOKill();
		if (state == openState.CLOSED)
		{
			state = openState.OPENED;
			trans.DOLocalRotate(openedAngles, time);
			MasterAudio.PlaySound3DAtVector3(openSound, trans.position);
		}
		else
		{
			state = openState.CLOSED;
			trans.DOLocalRotate(closedAngles, time);
			MasterAudio.PlaySound3DAtVector3(closeSound, trans.position);
		}
	}
}
