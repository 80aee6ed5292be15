/*
 * Runs a hero's combat loop as a coroutine that is started and stopped by the name "AI", so RunAI
 * and StopAI must use the same string. While the unit lives, each frame it skips if a spell is
 * casting. Otherwise it picks a target for the default spell, faces and casts when allowed, fires
 * the other automatic spells untargeted, and turns back to the player's direction when idle.
 */
using System.Collections;
using UnityEngine;

public class HeroAI : AbstractAI
{
	public override void ManualStart(bool isIdle)
	{
		base.ManualStart(isIdle);
		this.RunAI();
	}

	public override void OnHit(float damage)
	{
		base.OnHit(damage);
	}

	public override void RunAI()
	{
		base.StartCoroutine("AI");
	}

	public override void StopAI()
	{
		base.StopCoroutine("AI");
	}

	private IEnumerator AI()
	{
		while (this.IsAlive())
		{
			// Yielding first means the first pass runs on the next frame, not the one RunAI is
			// called on.
			yield return null;
			if (this.SpellContainer.IsCasting())
			{
				continue;
			}
			bool hasTarget = false;
			Spell spell = this.SpellContainer.DefaultSpell;
			if (spell != null)
			{
				Attackable target = this.SearchTarget(spell, true);
				if (target == null)
				{
					target = this.SearchTarget(spell, false);
				}
				this.monster.SeeTarget = target != null;
				this.monster.CurrentTarget = target;
				if (target != null && this.monster.State != MonsterState.Walk)
				{
					hasTarget = true;
					this.monster.StartLookAtTarget(target);
					if (spell.IsInAngle(target.transform) && spell.config.Automatic && spell.CanCast())
					{
						spell.Cast(target, true);
						// A successful default cast skips the other spells and the facing reset
						// for this frame.
						continue;
					}
					this.monster.AimAt(target.transform.position);
				}
			}
			else
			{
				this.monster.SeeTarget = false;
			}
			foreach (Spell otherSpell in this.SpellContainer.allSpells)
			{
				if (otherSpell != this.SpellContainer.DefaultSpell && otherSpell.config.Automatic)
				{
					otherSpell.Cast(null, true);
				}
			}
			if (!hasTarget && this.monster.State != MonsterState.Walk)
			{
				this.monster.Turn(this.attackable.player.DefaultDirection);
				this.monster.AimAt(null);
			}
		}
	}
}
