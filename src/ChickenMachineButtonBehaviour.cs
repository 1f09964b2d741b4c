/*
 * Any touch on this button goes to the chicken machine's manual button handler, and the touch
 * arguments are ignored.
 */
using UnityEngine;

public class ChickenMachineButtonBehaviour : TouchableElement {

    public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
    {
		TouchableChickenMachine.instance.OnClickButtonManually ();
    }
}
