/*
 * Shows the devs_working message once, the first time a Player-tagged collider enters; setting
 * used to true beforehand suppresses it.
 */
using UnityEngine;

public class DevsMessageTrigger : MonoBehaviour {

    public bool used;
    void OnTriggerEnter(Collider col)
    {
        if (!used && col.tag == "Player")
        {
        	used = true;
        	MessagesManager.instance.ShowMessage("devs_working");
        }
    }

}
