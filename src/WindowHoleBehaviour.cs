/*
 * Touchable element that exposes a camera position transform and adds no behaviour of its own.
 */
using UnityEngine;
using DG.Tweening;

public class WindowHoleBehaviour : TouchableElement 
{
	public Transform camPosition;
}
