/*
 * Models one owned artifact: its kind, level, serial, durability and optional expiry date. Slot,
 * prices and upgrade odds come from the per-kind config in ArtifactsSetup, indexed by level. Each
 * Can* check first confirms that the session player still holds this serial. If not, the check
 * marks the artifact destroyed by setting its serial to -1 and returns false, so these checks can
 * change state.
 */
using System;
using System.Text;
using UnityEngine;

public class Artifact
{
    public ArtifactKind ArtifactKind { get; private set; }
    /// <summary>
    /// Stored as pint and cast to int wherever it indexes config tables or is compared with the
    /// maximum level.
    /// </summary>
    public pint Level { get; private set; }
    public int Serial { get; private set; }
    
	public float Durability;
	public DateTime? expireDate;

	internal StandartItemSlot CurrentSlot;

    public Artifact() { }

    public Artifact(ArtifactKind artifactKind, int level, int serial)
    {
        this.Level = (pint)level;
        this.Serial = serial;
        this.ArtifactKind = artifactKind;
    }

    public ArtifactsConfig Config
    {
        // Looked up on every access, so every slot, price and probability query needs
        // ArtifactsSetup to hold an entry for this kind.
        get { return ArtifactsSetup.Artifacts[this.ArtifactKind]; }
    }

    public bool CanExpire()
    {
        return expireDate != null;
    }

    public bool IsExpired()
    {
        return (expireDate == null || (DateTime)expireDate < DateTime.Now);
    }

    /// <summary>
    /// Проверка, можно ли одеть артефакт. Не пустая ли ячейка и не сломелся ли
    /// </summary>
    public bool CanBeEquipped()
    {
        
        if (!Session.sessionPlayer.Artifacts.ContainsKey(Serial))
        {
			Destroy();
            return false;
        }

        // Near-zero durability counts as broken because of the 0.0001 tolerance, and a kind whose
        // config slot is None can never be equipped.
        return Durability > 0.0001f && GetSlot() != ArtifactSlot.None;
    }

    public ArtifactSlot GetSlot()
    {
        return Config.Slot;
    }

    public string GetDescription()
    {
        StringBuilder sb = new StringBuilder();

        sb.AppendLine("[FFFF00]" + Localization.Localize(this.ArtifactKind.ToString()) + "[-]" );
        sb.AppendLine("[AFAFAF]Level " + this.Level + "/" + Config.MaxArtifactLevel + "[-]");
        sb.AppendLine(string.Format("[AFAFAF]Durability {0:0}%[-]", Durability * 100));
        return sb.ToString();
    }
    
    public bool CanUpgrade()
    {
        if (!Session.sessionPlayer.Artifacts.ContainsKey(Serial))
        {
			Destroy();
			return false;
        }
           

        return (int)Level < Config.MaxArtifactLevel;
    }

    public int GetUpgradeCost()
    {
        return (int)Config.UpgradeCostGold.GetValue((int)Level);
    }

    public float GetUpgradeProbability()
    {
        return Config.UpgradeProbability.GetValue((int)Level);
    } 

    public bool CanSell()
    {
        if (!Session.sessionPlayer.Artifacts.ContainsKey(Serial))
        {
			Destroy();
			return false;
        }
        return Config.CanSell;
    }

    public int GetSellPrice()
    {
        // Scales the level's price by durability and rounds up to a multiple of 10: price 250 at
        // durability 0.5 gives 125, 12.5 tens, ceiling 13, so 130.
        return Mathf.CeilToInt(Config.SellPriceGold.GetValue((int)Level) * Durability / 10) * 10;
    }

    public int GetRepairPrice()
    {
        return Mathf.FloorToInt(Config.RepairCostRubies.GetValue((int)Level));
    }
    
    public void IncreaseLevel()
    {
        Level = (pint)((int)Level + 1);
    }
    
    public int ExpireAfter()
    {
        // Seconds until expiry, truncated toward zero and negative once the date has passed; 0
        // when no date is set.
        if (expireDate != null)
        {
			TimeSpan? timeSpan = expireDate - DateTime.Now;
	        return (int)timeSpan.Value.TotalSeconds;
        }
		return 0;
    }

	public void Destroy()
	{
		this.Serial = -1;
	}

    public bool CanRepair()
    {
        if (!Session.sessionPlayer.Artifacts.ContainsKey(Serial))
        {
            Destroy();
            return false;
        }
        return Durability < 0.9999f;
    }

    public override string ToString()
    {
        return string.Format(
            "ArtifactKind: {0}, Level: {1}, Serial: {2}, Durability: {3}, ExpireDate: {4}",
            ArtifactKind, Level, Serial, Durability, expireDate
        );
    }
}
