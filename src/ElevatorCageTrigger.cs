using UnityEngine;

/// <summary>
/// The elevator cage: each recipe set makes its craft available there.
/// </summary>
public class ElevatorCageTrigger : MonoBehaviour
{
	public static ElevatorCageTrigger instance;

	public GameObject gunCraft;
	public GameObject dollCraft;
	public GameObject bootsCraft;

	void Awake()
	{
		instance = this;
	}

	public void EnableGunRecipe()
	{
		gunCraft.SetActive(true);
	}

	public void EnableDollRecipe()
	{
		dollCraft.SetActive(true);
	}

	public void EnableBootsRecipe()
	{
		bootsCraft.SetActive(true);
	}
}
