using UnityEngine;

public class PushBehaviour : MonoBehaviour
{
	public void ContactWithNun()
	{
	}
}
