using UnityEngine;

public class CameraMoveAnimation : MonoBehaviour
{
	public static CameraMoveAnimation instance;

	public bool canAnimate = true;
	public PlayerRagDoll playerRagDoll;

	void Awake()
	{
		instance = this;
	}

	public void StopAllAnimations()
	{
	}
}
