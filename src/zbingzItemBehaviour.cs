/*
 * Touching plays the hide sound and deactivates the item, and any collision plays a 3D sound at
 * the item's position.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class zbingzItemBehaviour : TouchableMessage
{
	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		MasterAudio.PlaySound("hide");
		gameObject.SetActive(false);
	}
	
	void OnCollisionEnter(Collision col)
	{
		MasterAudio.PlaySound3DAtVector3("caer_objeto_03", transform.position);
	}
}
