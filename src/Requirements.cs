/*
 * Ordered list of IRequirement with helpers that test a SessionPlayer against the entries, build
 * colored or plain text, and check whether a changed kind and level touches any entry. Fits,
 * Lacking and FitsAtLeastOne all work through GetLacking.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Requirements : List<IRequirement> {
	public Requirements(){ 
	}

	public Requirements(IEnumerable<IRequirement> a) : base(a) {
	}

	public bool Fits(SessionPlayer player) {
		// An empty list always fits.
		var lacking = GetLacking(player);
		return lacking.Count == 0;
	}

	internal Requirements GetLacking(SessionPlayer player) {
		Requirements lacking = new Requirements();
		foreach (var requirement in this) {
			if (!requirement.Fits(player)) {
				// Lacking entries are cloned, so the returned list shares no items with this one.
				lacking.Add(requirement.Clone());
			}
		}
		return lacking;
	}

	public string ToString(SessionPlayer player) {
		string result = string.Empty;
		foreach (var requirement in this) {
			if (!requirement.Fits(player)) {
				// Failing entries are wrapped in red color tags; an empty list yields " - ".
				result += "\n[ff0000] - " + requirement.GetText() + "[-]";
			} else { 
				result += "\n - " + requirement.GetText() + string.Empty;	
			}
		}
		if (result == string.Empty) {
			result = " - ";
		}
		return result;
	}

    public string Lacking(SessionPlayer player) {
		var lacking = GetLacking(player);
        string result = string.Empty;
        foreach (var requirement in lacking) {
            result += requirement.GetText();
        }
        return result;
    }

    public Requirements Clone() {
        // Shallow copy: the new list holds the same requirement objects.
        Requirements requirements = new Requirements(this);
        return requirements;
    }

	/// <summary>
	/// False only when at least one requirement exists and all of them are lacking.
	/// GetLacking is evaluated twice.
	/// </summary>
	public bool FitsAtLeastOne(SessionPlayer player) {
        if (GetLacking(player).Count > 0 && GetLacking(player).Count == Count) {
            return false;
        }
		return true;
	}

    public bool IsAffectedByGeneric<T>(T kind, int currentLevel = 1) {
        foreach (var requirement in this) {
            if (requirement.IsAffectedByGeneric(kind, currentLevel)) {
                return true;
            }
        }
        return false;
    }
}
