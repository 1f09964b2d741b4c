using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The look camera. Dragging turns it, yaw freely and pitch within limits, while canLook.
/// </summary>
public class SimpleSmoothMouseLook : MonoBehaviour
{
	public static SimpleSmoothMouseLook instance;

	public bool canLook = true;
	public float sensitivity = 0.2f;
	public float minPitch = -80f;
	public float maxPitch = 80f;

	float yaw;
	float pitch;

	void Awake()
	{
		instance = this;
	}

	public void OnStartOrbit(PointerEventData data)
	{
		Vector3 euler = transform.localEulerAngles;
		yaw = euler.y;
		pitch = euler.x > 180 ? euler.x - 360 : euler.x;
	}

	/// <summary>
	/// Turns by the drag's delta; invertY turns the pitch the other way.
	/// </summary>
	public void DoOrbit(Vector2 delta, bool invertY = false)
	{
		if (!canLook)
		{
			return;
		}
		yaw += delta.x * sensitivity;
		pitch = Mathf.Clamp(pitch + (invertY ? delta.y : -delta.y) * sensitivity, minPitch, maxPitch);
		transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
	}

	/// <summary>
	/// The drag ends; its last delta was already applied by DoOrbit.
	/// </summary>
	public void OnFinishOrbit(Vector2 delta)
	{
	}
}
