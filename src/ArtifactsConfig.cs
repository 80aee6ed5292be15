/*
 * Holds the settings for one kind of artifact, such as prices, upgrade and repair costs, slot,
 * level cap, skill bonuses, spell parameters and monster drop values, and builds a localized,
 * color-tagged description for a given level. ArtifactDescription lists skill bonuses first, then
 * each spell's parameters, reading each lfloat value at that level.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Maps artifact kinds to lfloat values, adding no members of its own.
/// </summary>
public class ArtifactsDropConfig : Dictionary<ArtifactKind, lfloat> {
}

public class ArtifactsConfig {
	
	public string              Icon;
	
	public Race                Race;
	public Dictionary<SkillKind, lfloat> AddSkills;
	
	public lfloat              SellPriceGold                          = 1000;
	public lfloat              BuyPriceGold                           = 1000;
	public lfloat              UpgradeCostGold                        =  100;
	public lfloat              UpgradeProbability                     =  new lfloat(0.9f, -0.1f, 0f);
	public lfloat              RepairCostRubies                       =  5;
	public float               DurabilityLifeTime                     = 3600;
	public Dictionary<MonsterKind, lfloat> MonsterDrop = new Dictionary<MonsterKind, lfloat>();
	
	public bool                CanSell                                = false;
	public ArtifactSlot        Slot;
	
	public int                 MaxArtifactLevel                       = 10;
	public Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>> SpellParams = new Dictionary<SpellKind, Dictionary<SpellParamKind, lfloat>>();
	
	public float?              ExpireSeconds;
	
	public Action<Artifact>    OnCollectCallback;
	
	public string ArtifactDescription (ArtifactKind kind, int lvl) {
		var res = new StringBuilder();
		
		if (AddSkills != null) {
			foreach (var s in AddSkills) {
				// Each line shows the localized skill name, then the signed level value wrapped in
				// [aaaaaa]…[-] color tags.
				res.AppendFormat("{0}: [aaaaaa]{1}[-]", Localization.Localize(s.Key.ToString()), Utils.NormSigned(s.Value.GetValue(lvl, null)));
				res.AppendLine();
			}
		}
		
		if (SpellParams != null) {
			foreach (var kv in SpellParams) {
				res.AppendFormat("[aaaaaa]{0}[-]", Localization.Localize(kv.Key.ToString()));
				res.AppendLine();
				var spcfg = PrefabLibrary.GetSpellPrefabConfig(kv.Key, true);
				var sp = spcfg.GetComponent<Spell>();
				// The spell heading is already written, so a spell prefab without a usable Spell
				// keeps its heading but gets no parameter lines.
				if (sp == null || sp.prefabConfig == null) {
					Debug.LogError("No spell for artifact " + kind + " and Spell " + kv.Key);
					continue;
				}
				foreach (var p in kv.Value) {
					// The Spell component turns the parameter kind and its level value into a
					// format string and its argument.
					var par = sp.GetPopupParam(p.Key, p.Value.GetValue(lvl, null));
					res.AppendFormatLine(par.Key, par.Value);					
				}
			}			
		}
		
		return res.ToString();
	}
}
