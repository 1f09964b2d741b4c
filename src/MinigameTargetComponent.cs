using UnityEngine;

public class MinigameTargetComponent : MonoBehaviour
{
	public bool hit;

	public void StartMove(TargetData data, MovementData move)
	{
	}

	public void KillNow()
	{
	}
}
