using UnityEngine;

/// <summary>
/// Marks a takeable object as a tape that the TV accepts.
/// </summary>
public class VhsBehaviour : TakeableObject
{

}
