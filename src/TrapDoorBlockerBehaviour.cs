using UnityEngine;

public class TrapDoorBlockerBehaviour : MonoBehaviour
{
	public void OnRemovedClavo(Transform clavo)
	{
	}
}
