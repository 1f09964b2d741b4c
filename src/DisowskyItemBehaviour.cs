/*
 * Touching plays the hide sound and deactivates the object, ignoring all arguments; any collision
 * plays a 3D drop sound at its position.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class DisowskyItemBehaviour : TouchableElement
{
	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		MasterAudio.PlaySound("hide", 1);
		gameObject.SetActive(false);
	}
	void OnCollisionEnter(Collision col)
	{

		MasterAudio.PlaySound3DAtVector3("caer_objeto_03", transform.position);
	}
}
