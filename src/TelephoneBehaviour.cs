/*
 * A touchable phone places a call only when PlayersManager reports that the player holds object
 * 8885. Both branches press the handset down by tweening its local Y to 0.33, disable interaction
 * and schedule a named callback with Invoke. The callback raises the handset back to 0.3, plays a
 * sound, shows a message and re-enables interaction.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;


public class TelephoneBehaviour : TouchableElement
{
    /// <summary>
    /// byPlayer, trapPlayer and zb are not read; only the held-object check chooses the branch.
    /// </summary>
    public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
    {
        // tenemos el teléfono de la chica?
        if (PlayersManager.instance.HasObject(8885))
        {
            MasterAudio.PlaySound3DAtVector3("SafeBoxUseKey", transform.position);
            transform.DOLocalMoveY(0.33f, 0.3f, false);
            interactuable = false;

            MasterAudio.PlaySound3DAtVector3("phone_tone", transform.position, 0.2f);
            // The fifth argument delays this second tone by 2.2 s, so the two tones play in turn
            // within the 4 s before OnFinishCall.
            MasterAudio.PlaySound3DAtVector3("phone_tone", transform.position, 0.2f, null, 2.2f);
            // Invoke finds the method by its string name, so renaming OnFinishCall or
            // OnFinishTryCall without these strings stops the callback and leaves interactuable
            // false.
            Invoke("OnFinishCall", 4f);
        }
        else
        {
            // mostrar tip de busca el teléfono de la chica
            interactuable = false;
            Invoke("OnFinishTryCall", 1f);
            transform.DOLocalMoveY(0.33f, 0.3f, false);
        }
    }

    public void OnFinishTryCall()
    {
        transform.DOLocalMoveY(0.3f, 0.3f, false);
        MasterAudio.PlaySound3DAtVector3("phone_used", transform.position, 0.2f);
        MessagesManager.instance.ShowMessage("phone_need_number_message");
        interactuable = true;
    }

    /// <summary>
    /// Besides resetting the handset, this is where LaundryCarController is asked to call the car.
    /// </summary>
    public void OnFinishCall()
    {
        transform.DOLocalMoveY(0.3f, 0.3f, false);
        MessagesManager.instance.ShowMessage("laundry_car_called_message");
        LaundryCarController.instance.CallCar();
        interactuable = true;
        MasterAudio.PlaySound3DAtVector3("phone_used", transform.position, 0.2f);
    }


}
