/*
 * A touchable element that adds nothing of its own to TouchableElement.
 */
using UnityEngine;
using TMPro;

public class TimerScreenBehaviour : TouchableElement
{
}
