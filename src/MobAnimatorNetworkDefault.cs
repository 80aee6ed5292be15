/*
 * Plays legacy Animation clips for the mob's states on top of the networked base. Cast and attack
 * clips come from the spell's prefab config when it lists any, else from the monster's own config.
 * Walking picks a sprint or run clip from the running flag, which the Running setter stores before
 * forcing Walking on. Clips from the monster's config are reached through Play callbacks that
 * receive a clip name.
 */
using UnityEngine;

class MobAnimatorNetworkDefault : MobAnimatorNetwork
{
	bool running;
	public override int CurrentState
	{
		get
		{
			return 0;
		}
	}

	public override void Casting(SpellKind spell, bool isShooting)
	{
		base.Casting(spell, isShooting);
		if (isShooting)
		{
			var conf = PrefabLibrary.GetSpellPrefabConfig(spell, true);
			// A random entry is played; Random.Range with ints excludes the count, so every index
			// from 0 to Count - 1 can be picked.
			if (conf.CastAnimations.Count > 0)
			{
				animation.Play(conf.CastAnimations[Random.Range(0,conf.CastAnimations.Count)]);
			}
			else if (monster != null)
			{
				monster.InternalPrefabConfig.CastAnimation.Play((x)=>{
					// If the clip is already playing, everything is stopped first so the cast
					// crossfades in again from the start.
					if (animation.IsPlaying(x))
					{
						animation.Stop();
					}
					animation.CrossFade(x,0.1f);
				});
			}
		}
	}

	public override void Shooting(SpellKind spell, bool isShooting, Attackable target)
	{
		base.Shooting(spell, isShooting, target);
		if (isShooting)
		{
			var conf = PrefabLibrary.GetSpellPrefabConfig(spell, true);
			if (conf.AttackAnimations.Count > 0)
			{
				animation.Play(conf.AttackAnimations[Random.Range(0,conf.AttackAnimations.Count)]);
			}
			else if (monster != null)
			{
				monster.InternalPrefabConfig.FightAnimation.Play((x)=>{
					if (animation.IsPlaying(x))
					{
						animation.Stop();
					}
					animation.Play(x);
				});
			}
		}
	}

	public override bool Walking
	{
		set {
			base.Walking = value;
			if (value)
			{
				if (running)
				{
					if (monster != null)
					{
						monster.InternalPrefabConfig.SprintAnimation.Play((x)=>{
							// Crossfades only when the clip isn't already running, so repeated
							// Walking sets don't restart it.
							if (!animation.IsPlaying(x))
							{
								animation.CrossFade(x,0.1f);
							}
						});
					}
				}
				else
				{
					if (monster != null)
					{
						monster.InternalPrefabConfig.RunAnimation.Play((x)=>{
							if (!animation.IsPlaying(x))
							{
								animation.CrossFade(x,0.1f);
							}
						});
					}
				}
			}
		}
	}
	
	public override bool Running
	{
		set {
			base.Running = value;
			running = value;
			if (running)
			{
				// Setting Walking here switches the clip to sprint right away.
				Walking = true;
			}
		}
	}
	
	public override bool Idle
	{
		set {
			base.Idle = value;
			if (value)
			{
				if (monster != null)
				{
					monster.InternalPrefabConfig.IdleAnimation.Play((x) => {
						if (!animation.IsPlaying(x))
						{
							animation.CrossFade(x);
						}
					});
				}
			}
		}
	}
	
	public override bool Death
	{
		set {
			base.Death = value;
			if (value)
			{
				if (monster != null)
				{
					monster.InternalPrefabConfig.DieAnimation.Play((x) =>
					                                               {
						// Unlike the idle and walk clips, the death clip crossfades even when
						// already playing.
						animation.CrossFade(x);
					});
				}
			}
		}
	}

	public override void ManualStart (Monster monster, Attackable attackable1, MobAnimator parent)
	{
		base.ManualStart (monster, attackable1, parent);
		this.monster = monster;
	}
}
