/*
 * A pickup that plays the hide sound and deactivates itself when touched, whatever the arguments.
 * It plays a drop sound where it collides.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class FebatistaItemBehaviour : TouchableElement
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
