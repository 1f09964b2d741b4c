using UnityEngine;

/// <summary>
/// The bunker (museum) and its zone: its lights show when its switch is touched, and the player
/// walking into the zone has entered it.
/// </summary>
public class MuseumBehaviour : MonoBehaviour
{
	public static MuseumBehaviour instance;

	public int turnedOnLights;
	public bool entered;
	public GameObject[] lights;

	void Awake()
	{
		instance = this;
	}

	public void TurnOnLights()
	{
		turnedOnLights++;
		foreach (GameObject light in lights)
		{
			light.SetActive(true);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player")
		{
			entered = true;
		}
	}
}
