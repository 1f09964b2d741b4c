/*
 * Plays the running sound group when an animation event calls StartRunning.
 */
using DarkTonic.MasterAudio;
using UnityEngine;



public class CinematicaCameraAnimationEvents : MonoBehaviour {

	[SoundGroup]
	public string running;

	public void StartRunning()
	{
		MasterAudio.PlaySound(running);
	}
}
