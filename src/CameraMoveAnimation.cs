using UnityEngine;
using DG.Tweening;

/// <summary>
/// The camera's scripted moves (tweens on this transform) and the player's ragdoll.
/// </summary>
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
		transform.DOKill();
	}
}
