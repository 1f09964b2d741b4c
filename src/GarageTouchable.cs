/*
 * Links the garage door to a button; SchoolScene sets it to the inner one.
 */
using UnityEngine;

public class GarageTouchable : MonoBehaviour
{
	public GarageDoorButtonBehaviour interior;
}
