/*
 * A trigger box that reports the player entering and leaving to its CustomAmbientAudio owner.
 * Start forces a kinematic rigidbody and a trigger collider, so the zone only detects overlaps.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class CustomAmbientAudioZone : MonoBehaviour {

	[HideInInspector]
	public CustomAmbientAudio main;

	// Use this for initialization
	void Start () {
		GetComponent<Rigidbody> ().isKinematic = true;
		GetComponent<BoxCollider> ().isTrigger = true;
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") 
		{
			main.OnEnterZone ();
		}
	}
	void OnTriggerExit(Collider other) {
		if (other.tag == "Player") 
		{
			main.OnExitZone();
		}
	}
}
