using UnityEngine;

public class ElevatorCageTrigger : MonoBehaviour
{
	public static ElevatorCageTrigger instance;

	void Awake()
	{
		instance = this;
	}

	public void EnableGunRecipe()
	{
	}

	public void EnableDollRecipe()
	{
	}

	public void EnableBootsRecipe()
	{
	}
}
