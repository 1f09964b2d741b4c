using UnityEngine;

/// <summary>
/// A checkbox of the menu.
/// </summary>
public class CustomCheckBoxBehaviour : MonoBehaviour
{
}
