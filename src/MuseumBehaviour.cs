using UnityEngine;

public class MuseumBehaviour : MonoBehaviour
{
	public static MuseumBehaviour instance;

	public int turnedOnLights;
	public bool entered;

	void Awake()
	{
		instance = this;
	}
}
