/*
 * Trap door that starts as a kinematic, collidable, interactable door and, when touched once,
 * becomes a free physics body knocked away by an impulse. Touched, Initialize and Reset toggle the
 * same collision-ignore pairs between the door's box collider and the main nun's controller, the
 * nun's ragdoll colliders and the current player's controller, so these three methods must stay in
 * step. Touching also activates the nun entrance trigger and ladder node link and disables the see
 * collider. Reset undoes all of this except the ladder link. A hard landing alerts the nuns with
 * noise.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WoodTrapDoorBehaviour : OpenCloseBehaviour 
{

	public GameObject nunEntranceTrigger;

	public bool used;

	public Vector3 originalPosition;
	public Vector3 euler;

	public Vector3 forceVector;

	public EasyModeColliderBehaviour seeCollider;

	public LadderBehaviour ladder;

	/// <summary>
	/// Captures the current pose as the pose Reset restores, so this must run before the door is
	/// moved.
	/// </summary>
	public override void Initialize()
	{
		trans = transform;
		used = false;
		originalPosition = transform.position;
		euler = transform.eulerAngles;
		
		interactuable = true;

		// Passing false turns collisions back on, which undoes any ignore left over from an
		// earlier Touched.
		Physics.IgnoreCollision(GetComponent<BoxCollider>(), NunsManager.instance.mainNun.GetComponent<CharacterController>(), false);
		Physics.IgnoreCollision(GetComponent<BoxCollider>(), PlayersManager.instance.GetCurrentController().GetComponent<CharacterController>(), false);
		foreach (RagDollElement re in NunsManager.instance.mainNun.ragdollJoints)
		{
			Physics.IgnoreCollision(GetComponent<BoxCollider>(), re.rb.GetComponent<Collider>(), false);
		}		

		transform.GetComponent<Rigidbody>().isKinematic = true;

		if(nunEntranceTrigger != null)
			nunEntranceTrigger.SetActive(false);

		if(seeCollider != null)
			seeCollider.DoEnable();


	}

	[ContextMenu("Reset")]
	public void Reset()
	{
		Physics.IgnoreCollision(GetComponent<BoxCollider>(), NunsManager.instance.mainNun.GetComponent<CharacterController>(), false);
		Physics.IgnoreCollision(GetComponent<BoxCollider>(), PlayersManager.instance.GetCurrentController().GetComponent<CharacterController>(), false);
		foreach (RagDollElement re in NunsManager.instance.mainNun.ragdollJoints)
		{
			Physics.IgnoreCollision(GetComponent<BoxCollider>(), re.rb.GetComponent<Collider>(), false);
		}	

		transform.GetComponent<Rigidbody>().isKinematic = true;
		transform.position = originalPosition;
		transform.eulerAngles = euler;

		
		used = false;
		interactuable = true;

		if(nunEntranceTrigger != null)
			nunEntranceTrigger.SetActive(false);

		if(seeCollider != null)
			seeCollider.DoEnable();
	}
	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		if(!used)
		{
			used = true;
			interactuable = false;

			if(nunEntranceTrigger != null)
				nunEntranceTrigger.SetActive(true);

			if(seeCollider != null)
				seeCollider.DoDisable();

			Physics.IgnoreCollision(GetComponent<BoxCollider>(), NunsManager.instance.mainNun.GetComponent<CharacterController>(), true);
			Physics.IgnoreCollision(GetComponent<BoxCollider>(), PlayersManager.instance.GetCurrentController().GetComponent<CharacterController>(), true);
			foreach (RagDollElement re in NunsManager.instance.mainNun.ragdollJoints)
			{
				Physics.IgnoreCollision(GetComponent<BoxCollider>(), re.rb.GetComponent<Collider>(), true);
			}

			// Kinematic must be switched off first, because AddForce has no effect on a kinematic
			// body.
			transform.GetComponent<Rigidbody>().isKinematic = false;
			transform.GetComponent<Rigidbody>().AddForce(forceVector, ForceMode.Impulse);

			if(ladder != null)
				ladder.nodelink.gameObject.SetActive(true);
			
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		// Only impacts with an impulse magnitude above 0.3 make a sound and noise, so light or
		// resting contacts stay silent.
		if(collision.impulse.magnitude > 0.3f)
		{
			NunsManager.instance.AddNoise(transform.position, 5);
	        MasterAudio.PlaySound3DAtTransform("wood_trapdoor", transform);
		}
	}

}
