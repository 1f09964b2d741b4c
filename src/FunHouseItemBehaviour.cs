/*
 * Disappears with the hide sound when touched, ignoring the touch arguments, and plays a drop
 * sound at its position whenever it collides.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class FunHouseItemBehaviour : TouchableElement
{
    public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
    {
        MasterAudio.PlaySound("hide", 1, null, 0);
        this.gameObject.SetActive(false);
    }

    private void OnCollisionEnter(Collision col)
    {
        MasterAudio.PlaySound3DAtVector3("caer_objeto_03", transform.position);
    }
}
