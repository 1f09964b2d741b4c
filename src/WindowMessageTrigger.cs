/*
 * Shows the window tip message the first time an object tagged Player enters this trigger.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WindowMessageTrigger : MonoBehaviour 
{
	public bool used;

	void OnTriggerEnter(Collider col)
	{
		if(!used && col.tag == "Player")
		{
			used = true;
			MessagesManager.instance.ShowMessage("window_tip");
		}
	}
}
