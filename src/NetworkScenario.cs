/*
 * Starts a network or skirmish match. It shows a start message, gives players their race's default
 * attack, starts hero respawns and checks on each player's main building, and runs an upgrade
 * hint. In network games only the local player is watched; in skirmish both the human and the
 * computer are. Other game types get neither.
 */
using System.Collections;
using UnityEngine;

internal class NetworkScenario : NativeScenario {
    protected override void StartScenario() {
        The.ui.messages.Add(Localization.Localize("GameStarted"), MessageKind.Centred, string.Empty, 3f);
        The.Players.Local.ResearchDefaultAttack(MultiplayerSetup.InitialSpells[The.Players.Local.Race]);

        switch (Session.GameType) {
            case GameType.Network:
                StartCoroutine(CheckLose(The.Players.Local));
                StartCoroutine(RespawnHero(The.Players.Local, 0.0f, 15f));
                break;
            case GameType.Skirmish:
                The.Players.Computer.ResearchDefaultAttack(MultiplayerSetup.InitialSpells[The.Players.Computer.Race]);
                StartCoroutine(RespawnHero(The.Players.Human, 0.0f, 15f));
                StartCoroutine(RespawnHero(The.Players.Computer, 0.0f, 15f));
                StartCoroutine(CheckLose(The.Players.Human));
                StartCoroutine(CheckLose(The.Players.Computer));
                break;
        }
        The.gameLogic.gui.bottomPanel.UpdateSpellButtons();
        StartCoroutine(UpgradeBuildingTutorial());
    }

    /// <summary>
    /// Waits until the player's main building exists, then checks once a second without end.
    /// Lose(player) runs on every check once that building is dead.
    /// </summary>
    private IEnumerator CheckLose(PlayerClass player) {
        while (player.Main == null) {
            yield return null;
        }

        for (;;) {
            if (!Building.IsAlive(player.Main)) {
                Lose(player);
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// After 5 s, checks every second for a local wood generator that may be upgraded. The first
    /// one found gets an animated upgrade icon until it starts upgrading or dies, and then the hint
    /// stops for good. While no building qualifies, it keeps polling.
    /// </summary>
    protected IEnumerator UpgradeBuildingTutorial() {
        yield return new WaitForSeconds(5f);
        while (true) {
            yield return new WaitForSeconds(1f);
            foreach (Slot slot in The.gameLogic.Slots) {
                Building building = slot.buildingSpawn.building;
                if (building != null && building.buildingRole == BuildingRole.WoodGenerator && ReferenceEquals(building.attackable.player, The.Players.Local) && building.IsAllowedToUpgrade()) {
                    The.gameLogic.gui.AnimateUpgradeIcon(slot.buildingSpawn, true);
                    while (Building.IsAlive(building) && !building.IsUpgrading()) {
                        yield return new WaitForFixedUpdate();
                    }
                    The.gameLogic.gui.AnimateUpgradeIcon(slot.buildingSpawn, false);
                    yield break;
                }
            }
        }
    }
}
