using UnityEngine;

/// <summary>
/// A gum ball shot by the gum gun.
/// </summary>
public class ShootBehaviour : MonoBehaviour
{
}
