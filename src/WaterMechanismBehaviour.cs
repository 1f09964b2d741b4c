/*
 * Touchable element that holds a finish rotation, a dirty-water object, an exterior faucet and a
 * used flag.
 */
using UnityEngine;

public class WaterMechanismBehaviour : TouchableElement
{
	
	bool used;

	public Vector3 finishRotation;
	public GameObject dirtyWater;
	public ManivelaFaucetBehaviour exteriorFaucet;

	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
	}
}
