/*
 * Plays the particle system while a matching spell is being cast and stops it otherwise, skipping
 * everything while the owner is invisible.
 */
using UnityEngine;

class MobAnimatorEmitOnCast : MobAnimatorEmpty
{
	public int spellMatch;
	public int countOfEmits=1;
	
	override public void Casting(SpellKind spell, bool isShooting)
	{
		var a = GetAttackable();
		if (!a.IsVisible())
		{
			return;
		}
		base.Casting(spell, isShooting);
		// A spellMatch of 0 accepts every spell.
		if (isShooting && (spellMatch == 0 || spellMatch == (int)spell))
		{
			particleSystem.Play();
		}
		else
		{
			particleSystem.Stop();
		}
	}
}
