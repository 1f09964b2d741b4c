using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Nailed over a door: when its last nail is pulled it falls and the door can be touched again.
/// </summary>
public class TrapDoorBlockerBehaviour : MonoBehaviour
{
	public List<Transform> clavos;
	public OpenCloseBehaviour door;

	public void OnRemovedClavo(Transform clavo)
	{
		clavos.Remove(clavo);
		if (clavos.Count == 0)
		{
			door.interactuable = true;
			transform.parent = null;
			GetComponent<Rigidbody>().isKinematic = false;
		}
	}
}
