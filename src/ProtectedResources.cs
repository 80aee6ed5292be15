/*
 * Holds Wood and Crystal in a two-slot pint array indexed by the enum's numeric value, and checks
 * and spends costs against it. Other resource types are ignored when checking or decreasing from a
 * dictionary, while Energy is tested through the caster's FitsEnergy. Consume runs Fits before
 * Decrease, so a failed check leaves the amounts unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProtectedResources {
    /// <summary>
    /// Only types whose numeric value is 0 or 1 have a slot; the indexer throws
    /// IndexOutOfRangeException for any other.
    /// </summary>
    readonly pint[] resources = new pint[2];

    public ProtectedResources(int wood, int crystals) {
        resources[(int) ResourceType.Wood] = wood;
        resources[(int) ResourceType.Crystal] = crystals;
    }

    public ProtectedResources(GameResources gameResources) {
        resources[(int) ResourceType.Wood] = gameResources[ResourceType.Wood];
        resources[(int) ResourceType.Crystal] = gameResources[ResourceType.Crystal];
    }

    public int this[ResourceType resourceType] {
        get { return resources[(int) resourceType]; }
        set { resources[(int) resourceType] = value; }
    }

    /// <summary>
    /// Fits and Decrease both ignore Energy, so only Wood and Crystal are spent.
    /// </summary>
    public bool Consume(Dictionary<ResourceType, int> requirements) {
        if (Fits(requirements)) {
            Decrease(requirements);
            return true;
        }
        return false;
    }

    public bool Consume(ResourceType resourceType, int amount) {
        if (Fits(resourceType, amount)) {
            Decrease(resourceType, amount);
            return true;
        }
        return false;
    }

    public bool Fits(ResourceType resourceType, int amount) {
        // Any other type fits without a check, e.g. Gold or Energy returns true.
        if (resourceType == ResourceType.Wood || resourceType == ResourceType.Crystal) {
            return this[resourceType] >= amount;
        }
        return true;
    }

    /// <summary>
    /// A missing Wood or Crystal key in requirements counts as a zero cost.
    /// </summary>
    public void Decrease(Dictionary<ResourceType, int> requirements) {
        int value;
        if (requirements.TryGetValue(ResourceType.Wood, out value)) {
            this[ResourceType.Wood] -= value;
        }
        if (requirements.TryGetValue(ResourceType.Crystal, out value)) {
            this[ResourceType.Crystal] -= value;
        }
    }

    public void Decrease(ResourceType resourceType, int amount) {
        this[resourceType] -= amount;
    }

    public bool Fits(Dictionary<ResourceType, int> requirements) {
        int value;
        // A missing key is a zero cost and passes.
        if (requirements.TryGetValue(ResourceType.Wood, out value) && this[ResourceType.Wood] < value) {
            return false;
        }
        if (requirements.TryGetValue(ResourceType.Crystal, out value) && this[ResourceType.Crystal] < value) {
            return false;
        }
        return true;
    }

    public void Increase(ResourceType resourceType, int amount) {
        this[resourceType] += amount;
    }

    /// <summary>
    /// Sum of the two stored amounts, e.g. 30 wood and 12 crystals give 42.
    /// </summary>
    public int GetTotalResources() {
        return this[ResourceType.Wood] + this[ResourceType.Crystal];
    }

    public bool Fits(Dictionary<ResourceType, int> requirements, Attackable caster) {
        if (!Fits(requirements)) {
            return false;
        }
        int value;
        // Energy is checked only when a caster is given.
        if (caster != null && requirements.TryGetValue(ResourceType.Energy, out value)) {
            if (!caster.FitsEnergy(value)) {
                return false;
            }
        }
        return true;
    }

    public bool Fits(Dictionary<ResourceType, int> resourceType, ResourceType checkResource) {
        int resource;
        // Types absent from the dictionary pass.
        if (resourceType.TryGetValue(checkResource, out resource)) {
            return Fits(checkResource, resource);
        }
        return true;
    }
	
    /// <summary>
    /// Checks Wood, Crystal and Energy in turn and adds each shortfall to whatIsLacking; the set is
    /// not cleared first, and the result comes from isFit alone.
    /// </summary>
    public bool Fits(Dictionary<ResourceType, int> requirements, Attackable caster, HashSet<ResourceType> whatIsLacking) {
		var isFit = true;
		if (!Fits(requirements, ResourceType.Wood)) {
			whatIsLacking.Add(ResourceType.Wood);
			isFit = false;
		}
		if (!Fits(requirements, ResourceType.Crystal)) {
        	whatIsLacking.Add(ResourceType.Crystal);
			isFit = false;
		}
		
        int energy;
        if (caster != null && requirements.TryGetValue(ResourceType.Energy, out energy) && !caster.FitsEnergy(energy)) {
            whatIsLacking.Add(ResourceType.Energy);
			isFit = false;
        }
		return isFit;
	}
}
