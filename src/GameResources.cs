/*
 * Mutable resource bag keyed by ResourceType, built from several config shapes, with totals,
 * affordability checks and consumption. The indexer reads a missing type as 0 and its setter adds
 * the type, so Increase and Decrease work on absent types. The Fits overloads skip Gold and check
 * Energy against the caster instead of the bag. The implicit conversion hands out the underlying
 * dictionary itself, so changes through it affect this object.
 */
using System;
using System.Collections.Generic;

public class GameResources : IGameResources, IEnumerable<KeyValuePair<ResourceType, int>> {

	Dictionary<ResourceType, int> resources = new Dictionary<ResourceType,int>();

	public GameResources() {
	}

	public GameResources(int wood = 0, int stone = 0, int gold = 0, int mana = 0) {
		// All four types get an entry, even when zero; the stone argument fills Crystal and mana
		// fills Energy.
		resources.Add(ResourceType.Wood, wood);
		resources.Add(ResourceType.Crystal, stone);
		resources.Add(ResourceType.Gold, gold);
		resources.Add(ResourceType.Energy, mana);
    }

    public GameResources(GameResourcesLevel dict, int level) {
        foreach (var pair in dict) {
            resources.Add(pair.Key, pair.Value.GetIntValue(level));
        }
    }

    /// <summary>
    /// Only Wood and Crystal are set here.
    /// </summary>
    public GameResources(ResourceConfig resourceConfig) {
        resources.Add(ResourceType.Wood, resourceConfig.Wood);
        resources.Add(ResourceType.Crystal, resourceConfig.Crystals);
    }

    public GameResources(IEnumerable<KeyValuePair<ResourceType,int>> resourceConfig, float multipluer) {
        foreach (var pair in resourceConfig) {
            // Each amount is multiplied by multipluer before Utils.CeilToInt turns it into an int.
            resources.Add(pair.Key, Utils.CeilToInt(pair.Value * multipluer));
        }
    }

    /// <summary>
    /// Duplicate keys in the input throw, as Dictionary.Add does.
    /// </summary>
    public GameResources(IEnumerable<KeyValuePair<ResourceType, int>> resourceConfig) {
        foreach (var pair in resourceConfig) {
            resources.Add(pair.Key, pair.Value);
        }
    }

    public GameResources(IEnumerable<KeyValuePair<ResourceType, float>> resourceConfig) {
        foreach (var pair in resourceConfig) {
            resources.Add(pair.Key, Utils.CeilToInt(pair.Value));
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
	    return GetEnumerator();
	}

	public override string ToString() {
		if (resources.Count == 0) {
			return "(none)";
		}
		
		string result = string.Empty;
		foreach (var pair in resources) {
			// Only positive amounts are printed, e.g. Wood 5 and Gold 0 give "[wood]5 ", and each
			// entry ends with a space.
			if (pair.Value > 0.00000001){
                // For the SteamHero, Energy is printed under a bullet tag instead of its own name.
                if (pair.Key == ResourceType.Energy && Session.sessionPlayer != null && Session.sessionPlayer.HeroMonster == MonsterKind.SteamHero) {
                    result += "[bullet]" + pair.Value + " ";
                } else {
                    result += "[" + pair.Key.ToString().ToLower() + "]" + pair.Value + " ";
                }
            }
		}
		return result;
	}

	public IEnumerator<KeyValuePair<ResourceType, int>> GetEnumerator() {
		return resources.GetEnumerator() as IEnumerator<KeyValuePair<ResourceType, int>>;
		
	}

	public void Add(ResourceType r, int amount) {
		// Unlike the indexer setter, Add throws if the type is already present.
		resources.Add(r, amount);
	}


	public int GetTotalResources() {
		int sum = 0;
		foreach (int val in resources.Values) {
			sum += val;
		}
		return sum;
	}

	public void Increase(ResourceType type, int amount) {
		this[type] += amount;
	}

	public void Decrease(ResourceType type, int amount) {
		this[type] -= amount;
	}


	public bool Fits(Dictionary<ResourceType, int> requirements, Attackable caster = null) {
		foreach (var req in requirements) {
			// Gold is never checked here.
			if (req.Key == ResourceType.Gold) {
				continue;
			}
			if (req.Key == ResourceType.Energy) {
				// Energy is checked only against the caster, so with no caster it passes.
				if (caster != null && caster.Energy < req.Value) {
					return false;
				} else {
					continue;
				}
			}
			// Zero or negative costs pass, even for types the bag lacks.
			if (req.Value > 0) {
				if (!ContainsKey(req.Key)) {
					return false;
				}
				if (this[req.Key] < req.Value) {
					return false;
				}
			}
		}
		return true;
    }

    public bool Fits(Dictionary<ResourceType, int> requirements, ResourceType checkResource) {
        foreach (var req in requirements) {
            // Only checkResource is examined; other entries are ignored and an absent key passes.
            if (checkResource != req.Key) {
                continue;
            }
            if (req.Key == ResourceType.Gold) {
                continue;
            }
            if (req.Value > 0) {
                if (!ContainsKey(req.Key)) {
                    return false;
                }
                if (this[req.Key] < req.Value) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Gathers each lacking type instead of stopping at the first; the caller's set is not cleared,
    /// so entries already in it make the result false.
    /// </summary>
    public bool Fits(Dictionary<ResourceType, int> requirements, Attackable caster, HashSet<ResourceType> whatIsLacking) {
		foreach (var req in requirements) {
			if (req.Key == ResourceType.Gold) {
				continue;
			}
			if (req.Key == ResourceType.Energy) {
				if (caster != null && caster.Energy < req.Value) {
					whatIsLacking.Add(ResourceType.Energy);
				} else {
					continue;
				}
			}
			if (req.Value > 0) {
				if (!ContainsKey(req.Key)) {
					whatIsLacking.Add(req.Key);
				} else if (this[req.Key] < req.Value) {
					whatIsLacking.Add(req.Key);
				}
			}
		}
		return whatIsLacking.Count == 0;
	}

	/// <summary>
	/// Returns false and leaves the bag unchanged when the type is absent or the amount is short.
	/// </summary>
	public bool Consume(ResourceType type, int amount) {
		if (!ContainsKey(type)) {
			return false;
		}

		if (this[type] < amount) {
			return false;
		}

		Decrease(type, amount);

		return true;
	}

	public bool Consume(Dictionary<ResourceType, int> requirements) {
		// Fits runs without a caster, so Energy is neither checked nor deducted; Gold is not
		// checked but is deducted below.
		if (Fits(requirements)) {
			foreach (var pair in requirements) {
				if (pair.Key == ResourceType.Energy) {
					continue;
				}
				Decrease(pair.Key, pair.Value);
			}
			return true;
		}
		return false;
	}

	public void Increase(Dictionary<ResourceType, int> gameResources) {
		foreach (var pair in gameResources) {
			Increase(pair.Key, pair.Value);
		}
	}

	public void Decrease(Dictionary<ResourceType, int> gameResources) {
		foreach (var pair in gameResources) {
			Decrease(pair.Key, pair.Value);
		}
	}

	public int this[ResourceType key] {
		set {
			resources[key] = value;
		}
		get {
			if (ContainsKey(key)) {
				return resources[key];
			}
			return 0;
		}
	}

    public void SetupLevelResources(GameResources initialResources) {
        // Every enum value gets an entry, with 0 copied for types missing from initialResources.
        foreach (var resourceType in Enum.GetValues(typeof (ResourceType))) {
            this[(ResourceType)resourceType] = initialResources[(ResourceType)resourceType];
        }
    }

    public bool ContainsKey(ResourceType r) {
		return resources.ContainsKey(r);
    }

    public GameResources Clone() {
        return new GameResources(this);
    }

    public void Clear() {
        resources.Clear();
    }

    public bool IsEmpty() {
        if (resources.Count == 0) {
            return true;
        }
        foreach (var pair in resources) {
            // A bag that holds only zeros or negatives counts as empty.
            if (pair.Value > 0.00000001) {
                return false;
            }
        }
        return true;
    }

    public static implicit operator Dictionary<ResourceType,int>(GameResources a) {
        return a.resources;
    }
}
