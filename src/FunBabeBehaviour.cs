using UnityEngine;

public class FunBabeBehaviour : MonoBehaviour {

    private void Start() {
        // Deactivates this object unless ownName is true and playerOwnName, lowercased, equals
        // "funbabe"; the name isn't read when ownName is false.
        if (!VariablesGlobales.ownName || !VariablesGlobales.playerOwnName.ToLower().Equals("funbabe")) {
            gameObject.SetActive(false);
        }
    }
}
