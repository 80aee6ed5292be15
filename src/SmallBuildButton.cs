/*
 * Drives one small build button for a single building role on one spawn point. SetPanel and
 * SetBuildingSpawn configure it; the latter removes the button when the role can never be built
 * there, and otherwise UpdateButton computes the price text, affordability and a progress fill. A
 * click builds at once when resources fit; otherwise it toggles an enqueued state. Each later
 * UpdateButton, e.g. from NotifyResourcesGathered, builds an enqueued button as soon as it becomes
 * affordable. The parent panel owns the button list and layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SmallBuildButton : MonoBehaviour
{
    internal UIFilledSprite Life;
    internal UISprite Texture;
    internal GameObject Enqued;
    public GameObject EnquedIndicator;
    internal UISlicedSprite border;
    internal UISlicedSprite borderBG;
    internal UILabel Price;
    internal UILabel Resleft;
    internal BuildingSpawn buildingSpawn;
    internal BuildingKind buildingKind;
    internal BuildingRole buildingRole;
    internal int buttonIndex;
    private SmallBuildPanel parentPanel;
    /// <summary>
    /// Backing field of the enqued property; write through the property so the markers and fill
    /// colour stay in step.
    /// </summary>
    private bool enqued_;
    private int maxLevel;
    private BuildingConfig buildingConfig;
    /// <summary>
    /// Set by UpdateButton; true only when the local player can pay the full cost and the spawn
    /// holds no building.
    /// </summary>
    private bool resourcesFits = true;
    private bool enabledButton = true;
    private bool allowEnque = true;

    /// <summary>
    /// Expects Image, Border, BorderBG, Life, Enqued, Resleft and Price children; both enqueue
    /// markers start hidden.
    /// </summary>
    private void Awake()
    {
        this.Texture = base.transform.FindChild("Image").GetComponent<UISprite>();
        this.border = base.transform.FindChild("Border").GetComponent<UISlicedSprite>();
        this.borderBG = base.transform.FindChild("BorderBG").GetComponent<UISlicedSprite>();
        this.Life = base.transform.FindChild("Life").GetComponent<UIFilledSprite>();
        this.Enqued = base.transform.FindChild("Enqued").gameObject;
        NGUITools.SetActive(this.Enqued, false);
        if (this.EnquedIndicator != null)
        {
            NGUITools.SetActive(this.EnquedIndicator, false);
        }
        this.Resleft = base.transform.FindChild("Resleft").GetComponent<UILabel>();
        this.Price = base.transform.FindChild("Price").GetComponent<UILabel>();
    }

    public void Activate(GameObject go)
    {
        this.Activate(go, false);
    }

    /// <summary>
    /// When affordable, this sets the UI status to Normal and builds on the spawn for the local
    /// player; an occupied spawn only logs diagnostics. When not affordable, a click toggles the
    /// enqueued state and passes this button to the panel's DisableEnques.
    /// </summary>
    public void Activate(GameObject go, bool automatic)
    {
        if (this.resourcesFits)
        {
            The.ui.uiStatus = UIStatus.Normal;
            if (this.buildingSpawn.building != null)
            {
                Debug.LogError("Problem on :" + this.buildingSpawn.name);
                Debug.LogError("Enque error! Trying to build:" + this.buildingKind);
                Debug.LogError("Building found!" + this.buildingSpawn.building.buildingKind);
                Debug.LogError("Button enque state" + this.enqued);
            }
            else
            {
                this.buildingSpawn.Build(this.buildingRole, The.Players.Local);
            }
        }
        else
        {
            this.enqued = !this.enqued;
            this.parentPanel.DisableEnques(this);
        }
    }

    public void SetBuildingSpawn(BuildingSpawn buildingSpawn, BuildingRole buildingRole)
    {
        this.buildingSpawn = buildingSpawn;
        this.buildingRole = buildingRole;
        this.buildingKind = The.Players.Local.GetBuildingKind(buildingRole);
        this.maxLevel = GameLogic.GetBuildingMaxLevelForMission(this.buildingKind, The.Players.Local);
        // A mission max level of 0, or a spawn that never allows this role, removes the button;
        // otherwise the config is cached and the button drawn.
        if ((this.maxLevel == 0) || !buildingSpawn.IsAllowedToBuidSometimes(buildingRole, The.Players.Local))
        {
            this.DestroyButton();
        }
        else
        {
            this.buildingConfig = BuildingsSetup.GetBuildingConfig(this.buildingKind);
            this.UpdateButton();
        }
    }

    /// <summary>
    /// Lists the resource left at the spawn only for the resource this role generates (wood for
    /// WoodGenerator, crystal for CrystalGenerator), rounded to a whole number. Other roles get
    /// empty text.
    /// </summary>
    private void UpgradeResleft()
    {
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<ResourceType, int> pair in this.buildingSpawn.resourceLimit.Resources)
        {
            if (((pair.Key == ResourceType.Wood) && (this.buildingRole == BuildingRole.WoodGenerator)) || ((pair.Key == ResourceType.Crystal) && (this.buildingRole == BuildingRole.CrystalGenerator)))
            {
                builder.AppendLine(string.Format("[{0}] {1:0}", pair.Key.ToString().ToLower(), this.buildingSpawn.ResourceLeft(pair.Key)));
            }
        }
        this.Resleft.text = builder.ToString();
    }

    private void UpdateButton()
    {
        this.Texture.spriteName = this.buildingKind.ToString().ToLower() + "-building-icon16";
        string priceText = string.Empty;
        this.UpgradeResleft();
        // The full-cost check decides clickability, and an occupied spawn forces it to false.
        this.resourcesFits = The.Players.Local.Fits(this.buildingConfig.ConstructionCost, null);
        if (this.buildingSpawn.building != null)
        {
            this.resourcesFits = false;
        }
        // The per-resource checks below only build the price text and the fill; each short
        // resource adds owned/cost to the sum.
        int shortResourceCount = 0;
        float ownedFractionSum = 0f;
        if (this.buildingConfig.ConstructionCost != null)
        {
            if (this.buildingConfig.ConstructionCost[ResourceType.Wood] > 0)
            {
                if (!The.Players.Local.Fits(this.buildingConfig.ConstructionCost, ResourceType.Wood))
                {
                    shortResourceCount++;
                    ownedFractionSum += ((float) The.Players.Local.Resources[ResourceType.Wood]) / ((float) this.buildingConfig.ConstructionCost[ResourceType.Wood]);
                    priceText += "[ff0000][wood] " + this.buildingConfig.ConstructionCost[ResourceType.Wood] + "[-]\n";
                }
                else
                {
                    priceText += "[wood] " + this.buildingConfig.ConstructionCost[ResourceType.Wood] + "\n";
                }
            }
            if (this.buildingConfig.ConstructionCost[ResourceType.Crystal] > 0)
            {
                if (!The.Players.Local.Fits(this.buildingConfig.ConstructionCost, ResourceType.Crystal))
                {
                    shortResourceCount++;
                    ownedFractionSum += ((float) The.Players.Local.Resources[ResourceType.Crystal]) / ((float) this.buildingConfig.ConstructionCost[ResourceType.Crystal]);
                    priceText += "[ff0000][crystal] " + this.buildingConfig.ConstructionCost[ResourceType.Crystal] + "[-]";
                }
                else
                {
                    priceText = priceText + "[crystal] " + this.buildingConfig.ConstructionCost[ResourceType.Crystal];
                }
            }
            if (shortResourceCount > 0)
            {
                // The fill shows the average share still missing. Wood 40 of 100 and crystal 10 of
                // 50 give 0.4 and 0.2, average 0.3, fill 0.7. Only wood short at 40 of 100 gives
                // 0.6, and nothing short gives 0.
                this.Life.fillAmount = 1f - (ownedFractionSum / ((float) shortResourceCount));
            }
            else
            {
                this.Life.fillAmount = 0f;
            }
        }
        // An enqueued button builds itself the first time an update finds it affordable, then
        // leaves the enqueued state.
        if (this.resourcesFits && this.enqued)
        {
            this.Activate(base.gameObject, true);
            this.enqued = false;
        }
        // Green price when buildable, grey otherwise; short resources are also marked red inside
        // it.
        if (this.resourcesFits)
        {
            this.Price.text = "[00ff00]" + priceText + "[-]";
        }
        else
        {
            this.Price.text = "[888888]" + priceText + "[-]";
        }
    }

    public void SetBuildingEnque(bool allowBuildingEnque)
    {
    }

    internal void SetPanel(SmallBuildPanel panel)
    {
        this.parentPanel = panel;
    }

    public void SetPositionIndex(int i)
    {
        this.buttonIndex = i;
    }

    public void EnableButton()
    {
        // The enabledButton flag skips SetActive when the state already matches.
        if (!this.enabledButton)
        {
            NGUITools.SetActive(base.gameObject, true);
            this.enabledButton = true;
        }
    }

    /// <summary>
    /// Leaves the panel's list before Destroy, which takes effect at the end of the frame, then
    /// asks the panel to lay out the remaining buttons again.
    /// </summary>
    public void DestroyButton()
    {
        this.parentPanel.smallBuildButtons.Remove(this);
        UnityEngine.Object.Destroy(base.gameObject);
        this.parentPanel.ChangeButtonPositions(false);
    }

    public void DisableButton()
    {
        if (this.enabledButton)
        {
            NGUITools.SetActive(base.gameObject, false);
            this.enabledButton = false;
        }
    }

    /// <summary>
    /// Recomputes affordability, price and fill, and this is where an enqueued build can start.
    /// </summary>
    public void NotifyResourcesGathered()
    {
        this.UpdateButton();
    }

    /// <summary>
    /// Keeps the laid-out local position, jumps to the given world position, and slides back over
    /// 0.5 s with ease-out.
    /// </summary>
    public void AnimateFrom(Vector3 fromposition)
    {
        Vector3 localPosition = base.transform.localPosition;
        base.transform.position = fromposition;
        float duration = 0.5f;
        TweenPosition.Begin(base.gameObject, 1f * duration, localPosition).method = UITweener.Method.EaseOut;
    }

    public void StartBounce()
    {
        Vector3 localPosition = base.transform.localPosition;
        base.transform.localPosition = localPosition + new Vector3(0f, -100f, 0f);
        // Starts 100 below its slot and bounces back while fading in. The duration grows by 0.2 s
        // per index (index 0 takes 0.5 s, index 2 takes 0.9 s), so the buttons land one after
        // another.
        TweenPosition.Begin(base.gameObject, 0.5f + (0.2f * this.buttonIndex), localPosition).method = UITweener.Method.BounceIn;
        TweenAlpha.Begin(base.gameObject, 0.5f, 1f).from = 0f;
    }

    internal void NotifyBuildingStatusChange(UIStatus uiStatus)
    {
        // The remaining-resource label shows only in building mode.
        if (uiStatus == UIStatus.BuildingMode)
        {
            NGUITools.SetActive(this.Resleft.gameObject, true);
            this.Resleft.enabled = true;
        }
        else
        {
            NGUITools.SetActive(this.Resleft.gameObject, false);
            this.Resleft.enabled = false;
        }
    }

    internal bool enqued
    {
        get
        {
            return this.enqued_;
        }
        set
        {
            this.enqued_ = value;
            // While enqueuing is not allowed, the value is forced back to false and the markers
            // are left as they are.
            if (!this.allowEnque)
            {
                this.enqued_ = false;
            }
            else
            {
                if (this.enqued_)
                {
                    // Enqueuing shows both markers and makes the fill semi-transparent (alpha
                    // 0.65); clearing it hides them and restores full alpha.
                    NGUITools.SetActive(this.Enqued, true);
                    NGUITools.SetActive(this.EnquedIndicator, true);
                    this.Life.color = new Color(1f, 1f, 1f, 0.65f);
                }
                if (!this.enqued_)
                {
                    NGUITools.SetActive(this.Enqued, false);
                    NGUITools.SetActive(this.EnquedIndicator, false);
                    this.Life.color = new Color(1f, 1f, 1f, 1f);
                }
            }
        }
    }
}
