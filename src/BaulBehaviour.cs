using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

/// <summary>
/// The laundry van's trunk. Touched, the player hides inside (and travels with the van) or comes
/// out at outPosition; the UI's stand-up button touches it again. The driver nun empties it of
/// dirty clothes when its lid is open.
/// </summary>
public class BaulBehaviour : TouchableElement
{
	public bool hidden;
	public bool tapaAbierta;
	public bool clothDirty;
	public bool clothInside;
	public GameObject[] dirtyClothPacks;
	public Transform tapa;
	public Transform outPosition;

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		PlayerController player = PlayersManager.instance.GetCurrentController();
		hidden = !hidden;
		player.isHidden = hidden;
		player.hideout = hidden ? this : null;
		player.GetComponent<PlayerMovement>().enabled = !hidden;
		player.transform.parent = hidden ? transform : null;
		player.transform.position = hidden ? transform.position : outPosition.position;
		MasterAudio.PlaySound3DAtVector3("hide", transform.position);
		if (player.hasObjectOnHand)
		{
			if (hidden)
			{
				player.objectOnHand.OnEnterHide();
			}
			else
			{
				player.objectOnHand.OnExitHide();
			}
		}
	}

	public void OnCloseBackDoors()
	{
		tapaAbierta = false;
		tapa.DOLocalRotate(Vector3.zero, 0.5f);
	}
}
