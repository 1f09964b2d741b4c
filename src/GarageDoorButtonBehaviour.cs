/*
 * Drives one of a linked pair of buttons for a garage door, where both buttons share one door
 * animation through `other`. A touch on an idle button plays a press tween and sounds, then runs
 * the "open" clip forward if the door is closed or in reverse if it is open. Both buttons are
 * marked in use until an Invoke callback fires after the clip length. That callback then clears
 * the lock and records the new door state on both buttons.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Pathfinding;
using UnityEngine;

public class GarageDoorButtonBehaviour : TouchableElement
{
    public bool opened = false;
    public bool inUse = false;
    public Animation doorAnimation;
    public GarageDoorButtonBehaviour other;
    public NavmeshCut nmc;
    public Transform position;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour nun = null)
    {
        if (!opened)
        {
            if (!inUse)
            {
                MasterAudio.PlaySound3DAtVector3("GarageDoorButton", transform.position, 0.5f);

                // Completing any running tween first makes a quick second press start from the
                // settled position.
                transform.DOKill(true);
                // The press moves in to 0.07 over 0.15s, then back to 0.09 after a 0.15s delay, so
                // it lasts 0.3s.
                transform.DOLocalMoveX(0.07f, 0.15f).SetEase(Ease.Linear);
                transform.DOLocalMoveX(0.09f, 0.15f).SetDelay(0.15f).SetEase(Ease.Linear);

                MasterAudio.PlaySound3DAtVector3("garage_door", doorAnimation.transform.position, 1f);

                // Locking both buttons stops either one from restarting the animation mid-run.
                inUse = true;
                other.inUse = true;

                doorAnimation["open"].normalizedTime = 0;
                doorAnimation["open"].speed = 1;
                doorAnimation.Play("open");
                // At speed 1 the clip takes exactly its length, so the callback lands as it ends.
                Invoke("OpenFinished", doorAnimation["open"].length);
            }
            else if (byPlayer)
            {
                // Touches not made by the player fail silently.
                MessagesManager.instance.ShowMessage("in_use_message");
            }
        }
        else
        {
            if (!inUse)
            {
                MasterAudio.PlaySound3DAtVector3("GarageDoorButton", transform.position, 0.5f);

                transform.DOKill(true);
                transform.DOLocalMoveX(0.07f, 0.15f).SetEase(Ease.Linear);
                transform.DOLocalMoveX(0.09f, 0.15f).SetDelay(0.15f).SetEase(Ease.Linear);

                MasterAudio.PlaySound3DAtVector3("garage_door", doorAnimation.transform.position, 1f);

                other.inUse = true;
                inUse = true;

                // Starting at the end with speed -1 plays the same clip backwards to close the
                // door.
                doorAnimation["open"].normalizedTime = 1;
                doorAnimation["open"].speed = -1;
                doorAnimation.Play("open");
                Invoke("CloseFinished", doorAnimation["open"].length);
            }
            else if (byPlayer)
            {
                MessagesManager.instance.ShowMessage("in_use_message");
            }
        }
    }
    /// <summary>
    /// Both buttons are updated here because only the touched button schedules a callback.
    /// </summary>
    public void OpenFinished()
    {
        inUse = false;
        opened = true;

        other.inUse = false;
        other.opened = true;
    }

    public void CloseFinished()
    {
        inUse = false;
        opened = false;

        other.inUse = false;
        other.opened = false;
    }
}
