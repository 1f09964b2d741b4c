using UnityEngine;

/// <summary>
/// The player's movement; the cinematics switch it off and on.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
}
