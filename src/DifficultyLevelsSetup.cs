/*
 * Tuning tables keyed by difficulty, by level name and by campaign. DifficultyLevelConfig maps
 * each difficulty setting to a float, and its Get falls back to 1 for any setting it does not
 * list. DifficultyLevels holds one config for each of the four difficulties. PerLevel holds, for
 * named levels, a base config plus per-difficulty configs. The two monster-level tables map each
 * campaign and player to lfloat values, or to nfloat values per monster kind, built from Curve
 * entries.
 */
using col = System.Collections.Generic;

/// <summary>
/// Deriving from Dictionary lets the tables below use collection initializers. Each entry goes
/// through Add, so a key repeated inside one initializer throws ArgumentException while the static
/// fields initialize.
/// </summary>
class DifficultyLevelConfig : col::Dictionary<DifficultySetting, float> {
    public float Get(DifficultySetting ds) {
        // A missing setting reads as 1, while a listed one returns its stored value, so an
        // explicit 0 and an absent entry differ. With the Easy config, Get(HeroDefaultSpellDelay)
        // returns 0.5, and any setting that Easy does not list returns 1.
        return this.ContainsKey(ds) ? this[ds] : 1;
    }
}

class DifficultyLevelSetup {
    /// <summary>
    /// Config that applies to the named level whatever the difficulty; it is a plain field and
    /// stays null unless an initializer sets it.
    /// </summary>
    public DifficultyLevelConfig BaseConfig;
    /// <summary>
    /// Configs for particular difficulties on that level; a difficulty with no entry here has no
    /// config of its own.
    /// </summary>
    public col::Dictionary<DifficultyLevel, DifficultyLevelConfig> PerLevel;
}

static class DifficultyLevelsSetup {
    /// <summary>
    /// Only HeroDefaultSpellDelay falls as difficulty rises: 0.5, 0.3, 0.1, then 0.01 for Insane.
    /// Hard is the only level that sets FirstWaveDelay, DelayBetweenWaves and InitialResources to
    /// 0.5; the other three set them to 0. All four DifficultyLevel values listed here have an
    /// entry, and indexing with a level that is not a key throws KeyNotFoundException.
    /// </summary>
    internal static col::Dictionary<DifficultyLevel, DifficultyLevelConfig> DifficultyLevels = new col::Dictionary<DifficultyLevel, DifficultyLevelConfig> {
		{ DifficultyLevel.Easy, new DifficultyLevelConfig {
				{ DifficultySetting.FirstWaveDelay, 0f },
				{ DifficultySetting.DelayBetweenWaves, 0f },
				{ DifficultySetting.InitialResources, 0f },
				{ DifficultySetting.HeroDefaultSpellDelay, 0.5f },
			}
		},

		{ DifficultyLevel.Normal, new DifficultyLevelConfig {
				{ DifficultySetting.FirstWaveDelay, 0f },
				{ DifficultySetting.DelayBetweenWaves, 0f },
				{ DifficultySetting.InitialResources, 0f },
				{ DifficultySetting.HeroDefaultSpellDelay, 0.3f },
			}
		},

		{ DifficultyLevel.Hard, new DifficultyLevelConfig {
				{ DifficultySetting.FirstWaveDelay, 0.5f },
				{ DifficultySetting.DelayBetweenWaves, 0.5f },
				{ DifficultySetting.InitialResources, 0.5f },
				{ DifficultySetting.HeroDefaultSpellDelay, 0.1f },
			}
		},

		{ DifficultyLevel.Insane, new DifficultyLevelConfig {
				{ DifficultySetting.FirstWaveDelay, 0f },
				{ DifficultySetting.DelayBetweenWaves, 0f },
				{ DifficultySetting.InitialResources, 0f },
				{ DifficultySetting.HeroDefaultSpellDelay, 0.01f },
			}
		},
	};

	/// <summary>
	/// Keys are level names compared with the default case-sensitive string comparer, and only
	/// "level06" has an entry. Its Insane config sets the same three settings to 0, just as its
	/// base config does.
	/// </summary>
	internal static col::Dictionary<string, DifficultyLevelSetup> PerLevel = new col::Dictionary<string, DifficultyLevelSetup>{
		{ "level06", new DifficultyLevelSetup {
				BaseConfig = new DifficultyLevelConfig {
					{ DifficultySetting.FirstWaveDelay, 0f },
					{ DifficultySetting.DelayBetweenWaves, 0f },
					{ DifficultySetting.InitialResources, 0f },
				},
				PerLevel = new col::Dictionary<DifficultyLevel, DifficultyLevelConfig> {
					{ DifficultyLevel.Insane, new DifficultyLevelConfig {
							{ DifficultySetting.FirstWaveDelay, 0f },
							{ DifficultySetting.DelayBetweenWaves, 0f },
							{ DifficultySetting.InitialResources, 0f },
						}
					},
				},
			}
		},
	};

    /// <summary>
    /// The human-side, neutral and against-all players get a plain 0f, which relies on an implicit
    /// conversion from float to lfloat. Computer sides start from lfloat(0f, 0f, 0f) and add one
    /// five-argument Curve per difficulty, whose first float rises in steps as difficulty goes up.
    /// For example, the human campaign's computer has -20, -15, -10 and -5 from Easy to Insane.
    /// Some entries also add four-argument Curves over 24 to 24 and 25 to int.MaxValue.
    /// DemoCampaign has no ComputerAlly entry, so indexing it with that player throws
    /// KeyNotFoundException.
    /// </summary>
    public static col::Dictionary<Campaign, col::Dictionary<Player, lfloat>> DefaultMonsterLevelByScene = new col::Dictionary<Campaign, col::Dictionary<Player, lfloat>> {
		{ Campaign.HumanCampaign, new col::Dictionary<Player, lfloat> 
			{
				{ Player.Human, 0f},
				{ Player.HumanAlly, 0f},
				{ Player.Neutral, 0f},
				{ Player.AgainstAll, 0f},
				{ Player.Computer, new lfloat(0f, 0f, 0f) {
							new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -20f, 1f),
							new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -15f, 1f),
							new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -10f, 1f),
							new Curve(DifficultyLevel.Insane, 1, int.MaxValue, -5f, 1f)
					} },
				{ Player.ComputerAlly, new lfloat(0f, 0f, 0f) {
							new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -20f, 1f),
							new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -15f, 1f),
							new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -10f, 1f),
							new Curve(DifficultyLevel.Insane, 1, int.MaxValue, -5f, 1f),

							new Curve(24, 24, 5f, 0f),
							new Curve(25, int.MaxValue, 5f, 1f),
                        } }
			} 
		},

		{ Campaign.NatureCampaign, new col::Dictionary<Player, lfloat> 
			{ 
				{ Player.Human, 0f},
				{ Player.HumanAlly, 0f},
				{ Player.Neutral, 0f},
				{ Player.AgainstAll, 0f},
				{ Player.Computer, new lfloat(0f, 0f, 0f) {
							new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -15f, 1f),
							new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -10f, 1f),
							new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -5f, 1f),
							new Curve(DifficultyLevel.Insane, 1, int.MaxValue, 0f, 1f),

							new Curve(24, 24, 5f, 0f),
							new Curve(25, int.MaxValue, 5f, 1f),
					} },
				{ Player.ComputerAlly, new lfloat(0f, 0f, 0f) {
							new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -20f, 1f),
							new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -15f, 1f),
							new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -10f, 1f),
							new Curve(DifficultyLevel.Insane, 1, int.MaxValue, -5f, 1f),
                    } }
			} 
		},

		{ Campaign.AliensCampaign, new col::Dictionary<Player, lfloat> 
			{ 
				{ Player.Human, 0f},
				{ Player.HumanAlly, 0f},
				{ Player.Neutral, 0f},
				{ Player.AgainstAll, 0f},
				{ Player.Computer, new lfloat(0f, 0f, 0f) {
							new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -20f, 1f),
							new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -15f, 1f),
							new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -10f, 1f),
							new Curve(DifficultyLevel.Insane, 1, int.MaxValue, -5f, 1f),
					} },
				{ Player.ComputerAlly, new lfloat(0f, 0f, 0f) {
							new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -20f, 1f),
							new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -15f, 1f),
							new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -10f, 1f),
							new Curve(DifficultyLevel.Insane, 1, int.MaxValue, -5f, 1f),
                    } }
			} 
		},

		{ Campaign.DemoCampaign, new col::Dictionary<Player, lfloat> 
			{
				{ Player.Human, 0f},
				{ Player.HumanAlly, 0f},
				{ Player.Neutral, 0f},
				{ Player.AgainstAll, 0f},
				{ Player.Computer, new lfloat(0f, 0f, 0f) {
							new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -30f, 10f),
							new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -25f, 10f),
							new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -15f, 10f),
							new Curve(DifficultyLevel.Insane, 1, int.MaxValue, -5f, 10f)
					} },
			} 
		},
	};

    /// <summary>
    /// Same campaign and player nesting, with one nfloat per monster kind. Every campaign lists all
    /// six players, but only the nature campaign's Human player has a monster entry: GiantAnt, with
    /// one Curve per difficulty. Every other inner dictionary is empty.
    /// </summary>
    public static col::Dictionary<Campaign, col::Dictionary<Player, col::Dictionary<MonsterKind, nfloat>>> OvrrideMonsterLevelByScene = new col::Dictionary<Campaign, col::Dictionary<Player, col::Dictionary<MonsterKind, nfloat>>> {
		{ Campaign.HumanCampaign, 
			new col::Dictionary<Player, col::Dictionary<MonsterKind, nfloat>> {
				{ Player.Human, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.HumanAlly, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.Computer, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.ComputerAlly, new col::Dictionary<MonsterKind, nfloat> {
					}
				},



                { Player.Neutral, new col::Dictionary<MonsterKind, nfloat> {
                    }
                },

                { Player.AgainstAll, new col::Dictionary<MonsterKind, nfloat> {
                    }
                },
			}
        },

		{ Campaign.NatureCampaign, 
			new col::Dictionary<Player, col::Dictionary<MonsterKind, nfloat>> {
				{ Player.Human, new col::Dictionary<MonsterKind, nfloat> {
                        { MonsterKind.GiantAnt, new nfloat {
                                new Curve(DifficultyLevel.Easy, 1, int.MaxValue, -20f, 1f),
                                new Curve(DifficultyLevel.Normal, 1, int.MaxValue, -15f, 1f),
                                new Curve(DifficultyLevel.Hard, 1, int.MaxValue, -10f, 1f),
                                new Curve(DifficultyLevel.Insane, 1, int.MaxValue, -5f, 1f),
                        }},
					}
				},

                { Player.HumanAlly, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.Computer, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.ComputerAlly, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.Neutral, new col::Dictionary<MonsterKind, nfloat> {
                    }
                },

                { Player.AgainstAll, new col::Dictionary<MonsterKind, nfloat> {
                    }
                },


			}
        },

		{ Campaign.AliensCampaign, 
			new col::Dictionary<Player, col::Dictionary<MonsterKind, nfloat>> {
				{ Player.Human, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.HumanAlly, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.Computer, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.ComputerAlly, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.Neutral, new col::Dictionary<MonsterKind, nfloat> {
                    }
                },

                { Player.AgainstAll, new col::Dictionary<MonsterKind, nfloat> {
                    }
                },


			}
		},

		{ Campaign.DemoCampaign, 
			new col::Dictionary<Player, col::Dictionary<MonsterKind, nfloat>> {
				{ Player.Human, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.HumanAlly, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.Computer, new col::Dictionary<MonsterKind, nfloat> {

					}
				},

                { Player.ComputerAlly, new col::Dictionary<MonsterKind, nfloat> {
					}
				},

                { Player.Neutral, new col::Dictionary<MonsterKind, nfloat> {
                    }
                },

                { Player.AgainstAll, new col::Dictionary<MonsterKind, nfloat> {
                    }
                },
			}
		},
	};
}
