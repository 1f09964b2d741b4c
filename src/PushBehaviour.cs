using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// An object the driver nun shoves as she walks into it.
/// </summary>
public class PushBehaviour : MonoBehaviour
{
	[SoundGroup]
	public string pushSound = "";

	public void ContactWithNun()
	{
		MasterAudio.PlaySound3DAtVector3(pushSound, transform.position);
	}
}
