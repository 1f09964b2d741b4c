/*
 * Serializable pairing of a ragdoll rigidbody with a local position and rotation.
 */
using UnityEngine;

[System.Serializable]
public class RagDollElement
{
	public Rigidbody rb;
	public Vector3 localpos;
	public Vector3 localeuler;
}
