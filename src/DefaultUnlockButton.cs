/*
 * Base behaviour for the upgrade and unlock buttons, plus a static routine that refreshes
 * everything depending on a changed building, spell or unit. Subclasses call ManualStart to find
 * the icon and bind clicks to Activate, and override GetNewState, which OnEnable reaches through
 * ReloadButton once initialized is true. TutorialAnimateObject adds or removes a tutorial arrow
 * with an optional fading blocker. UpdateDependenciesGeneric refreshes the affected buttons,
 * collects items whose requirements now fit, and queues four popups announcing them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class DefaultUnlockButton : MonoBehaviour
{
    protected int maxLevel;
    protected int currentLevel;
    protected int currentHeroLevel;
    protected int nextLevel;
    protected int upgradeCost;

    internal int tierNr;

    internal bool initialized;

    //shared
    public UILabel buttonName;
    public UISprite HeaderBg;
    public UILabel reqsDescr;
    public UISprite upgradeArrow;
    public UISprite icon;
    public UISprite ButtonBackground;
    public GameObject levelObject;
    public UILabel level;
    public Transform price;
    public Transform PriceBuy;
    public UILabel labelGold;
    public UILabel goldBuyLabel;
    public UISlicedSprite frame;
    public UISlicedSprite frameBg;

    public string popupDescr;

    protected UnlockButtonState unlockButtonState;

    public Action goldNotify;

    public ArtifactPopup ingamePopupPrefab;

    protected void ManualStart()
    {
        // Expects a TextureGameObject child holding a Texture child with a UISprite; the click
        // handler replaces any earlier onClick on this object.
        icon = transform.FindChild("TextureGameObject").FindChild("Texture").GetComponent<UISprite>();
        UIEventListener.Get(gameObject).onClick = Activate;
    }

    /// <summary>
    /// Does nothing in this class; it is the hook that ReloadButton and UpdateDependenciesGeneric
    /// call on each button they refresh.
    /// </summary>
    protected internal virtual void GetNewState()
    {
    }

    protected virtual void Activate(GameObject go)
    {
    }

    private void OnEnable()
    {
        // Refreshes on every re-enable after setup, so a button shown again reflects state that
        // changed while it was hidden.
        if (initialized)
        {
            ReloadButton();
        }
    }

    protected void ReloadButton()
    {
        GetNewState();
    }

    public void TutorialAnimateObject(bool show, Vector3 arrowAngle, GameObject animateObject,
        Vector2 offset, bool blocker = true)
    {
        if (show)
        {
            if (animateObject != null)
            {
                // The arrow is found by the name Unity gives an instantiated copy, so repeated
                // calls reuse one arrow and only move it; the blocker is added only together with
                // a new arrow.
                Transform arrow = animateObject.transform.FindChild("TutorialArrowAbilities(Clone)");
                if (arrow == null)
                {
                    GameObject prefab = Resources.Load("ui/TutorialArrowAbilities") as GameObject;

                    if (blocker)
                    {
                        Transform fadeBlock = NGUITools.AddChild(animateObject.gameObject,
                            Resources.Load("ui/BackFade") as GameObject).transform;
                        // The blocker spans 5000 by 5000 units at sprite depth -10 with its
                        // collider enabled to take clicks, and fades from alpha 0 to 0.5 over one
                        // second.
                        fadeBlock.localScale = new Vector2(5000, 5000);
                        fadeBlock.localPosition = new Vector3(0, 0, 1);
                        fadeBlock.collider.enabled = true;
                        fadeBlock.GetComponent<UISprite>().depth = -10;
                        TweenAlpha.Begin(fadeBlock.gameObject, 1, 0.5f).from = 0;
                    }

                    arrow = NGUITools.AddChild(animateObject.gameObject, prefab).transform;
                    arrow.transform.localEulerAngles = arrowAngle;
                }
                arrow.transform.localPosition = offset;
                // A Vector2 offset gives z 0, so the arrow always ends at z -50 within its parent.
                arrow.transform.localPosition += new Vector3(0, 0, -50);
            }
        }
        else if (animateObject != null)
        {
            Transform arrow = animateObject.transform.FindChild("TutorialArrowAbilities(Clone)");
            // The BackFade is removed only when an arrow was found, so a blocker left without an
            // arrow stays.
            if (arrow != null)
            {
                Destroy(arrow.gameObject);
                Transform backFade = animateObject.transform.FindChild("BackFade(Clone)");
                if (backFade != null)
                {
                    Destroy(backFade.gameObject);
                }
            }
        }
    }

    public static void UpdateDependenciesGeneric<T>(T kind, int currentLevel)
    {
        List<BuildingKind> buildingList = new List<BuildingKind>();
        List<SpellKind> spellList = new List<SpellKind>();
        List<MonsterKind> unitList = new List<MonsterKind>();

        // T is expected to be BuildingKind, SpellKind or MonsterKind; the cast through object
        // turns the generic value into that enum. Any other T refreshes no own button but still
        // runs the scans below.
        if (typeof (T) == typeof (BuildingKind))
        {
            BuildingUnlockButton button = BuildingUnlockButton.FindButton((BuildingKind) (object) kind);
            if (button != null)
                button.GetNewState();
        }
        else if (typeof (T) == typeof (SpellKind))
        {
            SpellUnlockButton button = SpellUnlockButton.FindButton((SpellKind) (object) kind);
            if (button != null)
                button.GetNewState();
        }
        else if (typeof (T) == typeof (MonsterKind))
        {
            UnitUnlockButton button = UnitUnlockButton.FindButton((MonsterKind) (object) kind);
            if (button != null)
                button.GetNewState();
        }

        // Scans every unit tier of the local player's race; a unit whose requirements depend on
        // kind at currentLevel has its button refreshed and, if the player now meets them, is
        // listed as new.
        foreach (var unitTier in TiersSetup.Monsters[Session.sessionPlayer.Race])
        {
            foreach (var unit in unitTier.Value)
            {
                var unitConfig = MonstersSetup.GetMonsterConfig(unit);
                var unitReqs = unitConfig.Reqs;
                if (unitReqs.IsAffectedByGeneric(kind, currentLevel))
                {
                    if (unitReqs.Fits(Session.sessionPlayer))
                    {
                        unitList.Add(unit);
                    }
                    UnitUnlockButton unitButton = UnitUnlockButton.FindButton(unit);
                    if (unitButton != null)
                        unitButton.GetNewState();
                }
            }
        }

        foreach (var spellTier in TiersSetup.Spells[Session.sessionPlayer.Race])
        {
            foreach (var spell in spellTier.Value)
            {
                var spellConfig = SpellsSetup.GetSpellConfig(spell);
                var spellReqs = spellConfig.Reqs;
                if (spellReqs.IsAffectedByGeneric(kind, currentLevel))
                {
                    if (spellReqs.Fits(Session.sessionPlayer))
                    {
                        spellList.Add(spell);
                    }
                    SpellUnlockButton spellButton = SpellUnlockButton.FindButton(spell);
                    if (spellButton != null)
                        spellButton.GetNewState();
                }
            }
        }

        // Buildings are checked per role, skipping None and Main, and any building already in
        // autoUpgradedBuildingList is left out here since the last queued popup lists those.
        foreach (BuildingRole role in Enum.GetValues(typeof (BuildingRole)))
        {
            if (role == BuildingRole.None || role == BuildingRole.Main)
                continue;

            BuildingKind buildingKind = BuildingsSetup.GetBuildingKind(Session.sessionPlayer.Race, role);
            BuildingConfig buildingConfig = BuildingsSetup.GetBuildingConfig(buildingKind);
            Requirements buildingReqs = buildingConfig.Reqs;
            if (buildingReqs.IsAffectedByGeneric(kind, currentLevel) &&
                !Session.sessionPlayer.autoUpgradedBuildingList.Contains(buildingKind))
            {
                Debug.Log("Affected by:" + kind);
                Debug.Log("Affected:" + buildingKind + " " + currentLevel);
                if (buildingReqs.Fits(Session.sessionPlayer))
                {
                    buildingList.Add(buildingKind);
                }
                BuildingUnlockButton buildingButton = BuildingUnlockButton.FindButton(buildingKind);
                if (buildingButton != null)
                    buildingButton.GetNewState();
            }
        }
        // The four popups run from the queue in order: new buildings, spells, units, then
        // auto-upgraded buildings; the lists are captured now and are queued even when empty.
        GuiBase.AddPopupQueue(() =>
        {
            GuiBase.ShowWinScreenNewItemsAvailable(null,
                WinScreenNewItemsAvailable.EventType.NewBuildings, buildingList);
        });

        GuiBase.AddPopupQueue(() =>
        {
            GuiBase.ShowWinScreenNewItemsAvailable(null,
                WinScreenNewItemsAvailable.EventType.NewSpells, null, spellList);
        });

        GuiBase.AddPopupQueue(() =>
        {
            GuiBase.ShowWinScreenNewItemsAvailable(null,
                WinScreenNewItemsAvailable.EventType.NewUnits, null, null, unitList);
        });

        GuiBase.AddPopupQueue(() =>
                              {
                                  // This one reads autoUpgradedBuildingList when it runs, not when
                                  // queued, and then gives the player a fresh empty list so the
                                  // same buildings are not announced twice.
                                  GuiBase.ShowWinScreenNewItemsAvailable(null,
                                      WinScreenNewItemsAvailable.EventType.UnlockedBuildings,
                                      Session.sessionPlayer.autoUpgradedBuildingList);
                                  Session.sessionPlayer.autoUpgradedBuildingList = new List<BuildingKind>();
                              });
    }
}
