using UnityEngine;

public class PlayersManager : MonoBehaviour
{
	public static PlayersManager instance;

	public PlayerController player;
	public bool isBaby;

	void Awake()
	{
		instance = this;
	}

	public PlayerController GetCurrentController()
	{
		return player;
	}

	/// <summary>
	/// True when the current player holds the item with that id.
	/// </summary>
	public bool HasObject(int id)
	{
		return player.hasObjectOnHand && player.objectOnHand.id == id;
	}
}
