/*
 * Sends trigger enter and exit events from colliders tagged "Player" to the TV, which opens or
 * closes.
 */
using UnityEngine;

public class TvPlatformBehaviour : MonoBehaviour 
{
	void OnTriggerEnter (Collider collider) 
	{
		if(collider.tag == "Player")
		{
			TvBehaviour.instance.OnEnterPlatform ();
		}
		
	}

	void OnTriggerExit (Collider collider) 
	{
		if(collider.tag == "Player")
		{
			TvBehaviour.instance.OnExitPlatform ();
		}
	}

}
