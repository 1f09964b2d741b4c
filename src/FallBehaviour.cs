/*
 * Plays the padlock fall sound at this object's position on every collision it enters.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class FallBehaviour : MonoBehaviour
{
    private void OnCollisionEnter(Collision col)
    {
        MasterAudio.PlaySound3DAtVector3("fall_padlock", transform.position);
    }
}
