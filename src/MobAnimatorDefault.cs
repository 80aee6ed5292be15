/*
 * Legacy-Animation driver for monsters. Attack and cast clips come from the spell's prefab config,
 * chosen at random, and fall back to the monster's own clip sets; walk, sprint, idle and death
 * cross-fade the monster's configured clips. The remaining notifications are ignored. ManualStart
 * must run first because every fallback lookup goes through monster.
 */
using UnityEngine;

class MobAnimatorDefault : MobAnimator
{
	private Monster monster;
	
	private bool running;
	
	public override void ManualStart (Monster monster, Attackable attackable, MobAnimator parent)
	{
		base.ManualStart (monster, attackable, parent);
		this.monster = monster;
	}

	public override int CurrentState
	{
		get { return 0; }
	}
	
	public override void Casting(SpellKind spell, bool isShooting)
	{
		if (isShooting)
		{
			SpellPrefabConfig spellCfg = PrefabLibrary.GetSpellPrefabConfig(spell, true);
			if (spellCfg.CastAnimations.Count > 0)
			{
				// The integer Random.Range excludes its upper bound, so the index is always valid.
				animation.Play(spellCfg.CastAnimations[Random.Range(0, spellCfg.CastAnimations.Count)]);
			}
			else
			{
				// Stopping a clip that is already playing before the cross-fade makes a repeated
				// cast restart it from the beginning.
				monster.InternalPrefabConfig.CastAnimation.Play(delegate (string x)
				{
					if (animation.IsPlaying(x))
						animation.Stop();
					
					animation.CrossFade(x, 0.1f);
				});
			}
		}
	}
	
	public override void Shooting(SpellKind spell, bool isShooting, Attackable target = null)
	{
		if (isShooting)
		{
			SpellPrefabConfig spellCfg = PrefabLibrary.GetSpellPrefabConfig(spell, true);
			if (spellCfg.AttackAnimations.Count > 0)
			{
				animation.Play(spellCfg.AttackAnimations[Random.Range(0, spellCfg.AttackAnimations.Count)]);
			}
			else
			{
				monster.InternalPrefabConfig.FightAnimation.Play(delegate (string x)
				{
					if (animation.IsPlaying(x))
						animation.Stop();
					
					animation.Play(x);
				});
			}
		}
	}
	
	public override void CurrentSpell(SpellKind spell)
	{
	}
	
	public override void WalkType(SpellKind spell)
	{
	}
	
	public override void UnderEffect(SpellKind effect, bool isUnderEffect)
	{
	}
	
	public override bool SeeTarget { set {} }
	
	public override bool Walking 
	{ 
		set
		{
			if (value)
			{
				if (running)
				{
					// Sprint or run is chosen by the running flag, which the Running setter stores
					// before calling this.
					monster.InternalPrefabConfig.SprintAnimation.Play(delegate (string x)
					{
						// Cross-fades only when the clip is not already playing, so repeated
						// Walking=true calls do not restart it.
						if (!animation.IsPlaying(x))
							animation.CrossFade(x, 0.1f);
					});
				}
				else
				{
					monster.InternalPrefabConfig.RunAnimation.Play(delegate (string x)
					{
						if (!animation.IsPlaying(x))
							animation.CrossFade(x, 0.1f);
					});
				}
			}
		}
	}

	/// <summary>
	/// Setting true also re-runs Walking to switch to the sprint clip; setting false changes no
	/// clip until Walking is set again.
	/// </summary>
	public override bool Running 
	{ 
		set
		{
			running = value;
			if (running)
				Walking = true;
		}
	}
	
	public override bool Idle 
	{ 
		set
		{
			// False is ignored; only true starts the idle clip.
			if (value)
			{
				monster.InternalPrefabConfig.IdleAnimation.Play(delegate (string x)
				{
					if (!animation.IsPlaying(x))
						animation.CrossFade(x);
				});
			}
		}
	}

	public override bool Death
	{
		set
		{
			if (value)
			{
				monster.InternalPrefabConfig.DieAnimation.Play(delegate (string x)
				{
					animation.CrossFade(x);
				});
			}
		}
	}
	
	public override void AimAt (Vector3? target)
	{
	}
	
	public override bool FitsFloat(string paramName, float value)
	{
		return false;
	}
}
