using UnityEngine;

public class GrialBehaviour : MonoBehaviour
{
	public bool setRotation;
}
