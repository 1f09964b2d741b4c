/*
 * Animation-event receiver whose Step plays the configured step sound at this object's position.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class DriverNunAnimationEvents : MonoBehaviour
{

    [SoundGroup]
    public string stepSound;

    public void Step()
    {
        // Audible only within 1.5 units vertically: player y 3.0 and nun y 1.0 differ by 2.0, so
        // no sound.
        if(Mathf.Abs(PlayersManager.instance.GetCurrentController().transform.position.y - transform.position.y) < 1.5f)
        {
            MasterAudio.PlaySound3DAtVector3(stepSound, transform.position);
        }
    }

}
