/*
 * Trigger volume that destroys any entering object carrying a ShootBehaviour component.
 */
using UnityEngine;

public class DestroyBalls : MonoBehaviour {

	void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<ShootBehaviour>())
		{
			Destroy(other.gameObject);
		}
	}
}
