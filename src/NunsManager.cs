using UnityEngine;

/// <summary>
/// The nuns: noise reaches the driver nun when it is made within its distance of her.
/// </summary>
public class NunsManager : MonoBehaviour
{
	public static NunsManager instance;

	public ZombieBehaviour mainNun;
	public float distanceToSeePlayer = 15f;

	void Awake()
	{
		instance = this;
	}

	public void AddNoise(Vector3 pos, float distance)
	{
		NunDriverController driver = NunDriverController.instance;
		if (driver != null && driver.GetDistanceBetween(pos, driver.transform.position) < distance)
		{
			driver.OnHearNoise();
		}
	}

	public void OnDidNoiseWithObject(Vector3 pos, float distance)
	{
		AddNoise(pos, distance);
	}

	public void SetDistanceToSeePlayer(float distance)
	{
		distanceToSeePlayer = distance;
	}
}
