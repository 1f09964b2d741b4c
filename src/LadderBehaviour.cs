using UnityEngine;

/// <summary>
/// The ladder under the wooden trap door; its path link stays off until the door falls.
/// </summary>
public class LadderBehaviour : MonoBehaviour
{
	public Transform nodelink;

	void Awake()
	{
		nodelink.gameObject.SetActive(false);
	}
}
