/*
 * Kills the player by fire on entering this trigger, unless PlayersManager reports isBaby or the
 * controller is already blocked. Camera animation and mouse look are stopped and the player
 * blocked before the ragdoll death.
 */
using UnityEngine;

public class FireTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player" && !PlayersManager.instance.isBaby && !PlayersManager.instance.GetCurrentController().blocked)
        {
            CameraMoveAnimation.instance.canAnimate = false;
            CameraMoveAnimation.instance.StopAllAnimations();
            SimpleSmoothMouseLook.instance.canLook = false;
            PlayersManager.instance.GetCurrentController().BlockPlayer();
            CameraMoveAnimation.instance.playerRagDoll.OnDie(DieType.FIRE);
        }
    }
}
