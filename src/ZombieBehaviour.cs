using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The school's nun: her ragdoll joints and her CharacterController beside this component.
/// </summary>
public class ZombieBehaviour : MonoBehaviour
{
	public List<RagDollElement> ragdollJoints = new List<RagDollElement>();
}
