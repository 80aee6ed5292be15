/*
 * Registers itself with the GUI and with the local hero's health bar so they can reach it.
 * updateEnergy sets the sprite fill from a fraction.
 */
using UnityEngine;

public class EnergyListener : MonoBehaviour {

    void Start () {
        if (The.gameLogic.gui != null)
            The.gameLogic.gui.energyListener = this;

        setHero();
	}

    public void setHero() {
        if (The.Players.Local.Hero != null) {
            The.Players.Local.Hero.healthBar.energyListener = this;
        }
    }

    public void updateEnergy(float hpPercent)
    {
        transform.GetComponent<UISprite>().fillAmount = hpPercent;
    }
}
