using UnityEngine;

public class CustomAmbientAudio : MonoBehaviour
{
	public void OnEnterZone()
	{
	}

	public void OnExitZone()
	{
	}
}
