/*
 * Sets the parent object's AIPath maximum speed to 0.45 on stop and to 1.05 on continue.
 */
using UnityEngine;
using Pathfinding;

public class ZombieAnimationController : MonoBehaviour
{	


	public void DoStop()
	{
		transform.parent.GetComponent<AIPath>().maxSpeed = 0.45f;
	}

	public void DoContinue()
	{
		transform.parent.GetComponent<AIPath>().maxSpeed = 1.05f;
	}
}
