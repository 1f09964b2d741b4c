using UnityEngine;

public class PersianaElevatorBehaviour : TouchableElement
{
	public bool canUse;
}
