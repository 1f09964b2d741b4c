using UnityEngine;

/// <summary>
/// The chalice: it turns in place while setRotation.
/// </summary>
public class GrialBehaviour : MonoBehaviour
{
	public bool setRotation = true;
	public float speed = 45f;

	void Update()
	{
		if (setRotation)
		{
			transform.localEulerAngles += Vector3.up * speed * Time.deltaTime;
		}
	}
}
