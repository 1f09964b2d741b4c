using UnityEngine;

public class GarageElevatorAlarmBehaviour : MonoBehaviour
{
	public static GarageElevatorAlarmBehaviour instance;

	void Awake()
	{
		instance = this;
	}

	public void ActivateAlarm()
	{
	}
}
