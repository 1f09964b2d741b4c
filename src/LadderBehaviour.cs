using UnityEngine;

public class LadderBehaviour : MonoBehaviour
{
	public Transform nodelink;
}
