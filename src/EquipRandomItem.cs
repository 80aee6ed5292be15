/*
 * Cheat button, destroyed on Awake unless cheats are on, that replaces the player's artifacts of
 * the campaign's starting race with one new copy of every configured artifact of that race, then
 * redraws the equipment screen.
 */
using UnityEngine;
using System;
using System.Linq;

public class EquipRandomItem : MonoBehaviour {

	public EquipmentScreen equipmentScreen;

	static T GetRandomEnum<T>() {
		Array A = Enum.GetValues(typeof(T));
		T V = (T)A.GetValue(UnityEngine.Random.Range(0, A.Length));

		return V;  
	}
	void Awake () {

		if (!GlobalSetup.Cheats) {
			NGUITools.DestroyImmediate (gameObject);
		}
	}
	void OnClick () {
		// Iterates over an array copy so enumeration stays valid if DestroyArtifact removes
		// entries.
		foreach (var art in Session.sessionPlayer.Artifacts.Values.ToArray()) {
			if (art.Config.Race == Session.CurrentCampaignConfig.InitialHumanPlayer.Race) {
				Session.sessionPlayer.DestroyArtifact (art);
			}
		}
		foreach (var artif in ArtifactsSetup.Artifacts) {
			if (artif.Value.Race == Session.CurrentCampaignConfig.InitialHumanPlayer.Race) {
					var art = Session.sessionPlayer.CreateArtifact(artif.Key, 1);
					Session.sessionPlayer.CollectArtifactRaw(art);
			}

		}
	
		equipmentScreen.ShowArtifacts ();
	}
}
