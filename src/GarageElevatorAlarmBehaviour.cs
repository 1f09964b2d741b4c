using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// The garage elevator's alarm zone: armed when the driver nun falls asleep, the player walking
/// in sets it ringing, wakes her and makes noise.
/// </summary>
public class GarageElevatorAlarmBehaviour : MonoBehaviour
{
	public static GarageElevatorAlarmBehaviour instance;

	public bool activated;
	public float noiseDistance = 40f;

	void Awake()
	{
		instance = this;
	}

	public void ActivateAlarm()
	{
		activated = true;
	}

	void OnTriggerEnter(Collider other)
	{
		if (activated && other.CompareTag("Player"))
		{
			activated = false;
			MasterAudio.PlaySound3DAtVector3("garage_alarm", transform.position);
			NunDriverController.instance.WakeUp();
			NunsManager.instance.AddNoise(transform.position, noiseDistance);
		}
	}
}
