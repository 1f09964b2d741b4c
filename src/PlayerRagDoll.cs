using UnityEngine;

/// <summary>
/// The player's death: the held item and the easter egg's item drop, and a record run ends.
/// </summary>
public class PlayerRagDoll : MonoBehaviour
{
	public void OnDie(DieType type)
	{
		PlayerController player = PlayersManager.instance.GetCurrentController();
		if (player.hasObjectOnHand)
		{
			player.objectOnHand.ReleaseOnDied();
		}
		if (EasterEggsManager.instance)
		{
			EasterEggsManager.instance.ReleaseItemOnDead();
		}
		if (RankingManager.instance)
		{
			RankingManager.instance.OnGameOver();
		}
	}
}
