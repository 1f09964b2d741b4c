using UnityEngine;

public class MiniGameGunBehaviour : TakeableObject
{
	public static MiniGameGunBehaviour instance;

	void Awake()
	{
		instance = this;
	}

	public void Finish()
	{
	}
}
