using UnityEngine;

/// <summary>
/// The wooden locker of the secret door.
/// </summary>
public class SecretDoorLockerWoodBehaviour : OpenCloseBehaviour
{
}
