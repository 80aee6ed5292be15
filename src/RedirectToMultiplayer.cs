/*
 * Loads the Multiplayer scene whenever this starts outside a network or skirmish game.
 */
using UnityEngine;

public class RedirectToMultiplayer : MonoBehaviour {
    private void Start() {
        if (Session.GameType != GameType.Network && Session.GameType != GameType.Skirmish) {
            Application.LoadLevel("Multiplayer");
        }
    }
}
