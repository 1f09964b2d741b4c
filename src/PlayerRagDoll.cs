using UnityEngine;

public class PlayerRagDoll : MonoBehaviour
{
	public void OnDie(DieType type)
	{
	}
}
