using UnityEngine;

public class NunsManager : MonoBehaviour
{
	public static NunsManager instance;

	public ZombieBehaviour mainNun;

	void Awake()
	{
		instance = this;
	}

	public void AddNoise(Vector3 pos, float distance)
	{
	}

	public void OnDidNoiseWithObject(Vector3 pos, float distance)
	{
	}

	public void SetDistanceToSeePlayer(float distance)
	{
	}
}
