/*
 * Emits a burst of particles when a matching shot starts, or runs the system continuously when
 * countOfEmits is 0, and stops it when the shot ends.
 */
using UnityEngine;

class MobAnimatorEmitOnShot : MobAnimatorEmpty
{
	public int spellMatch;
	public int countOfEmits=1;
	override public void Shooting(SpellKind spell, bool isShooting, Attackable target)
	{
		base.Shooting(spell, isShooting, target);
		// spellMatch 0 matches every spell.
		if (spellMatch == 0 || spellMatch == (int)spell)
		{
			if (isShooting)
			{
				if (countOfEmits != 0)
				{
					particleSystem.Emit(countOfEmits);
				}
				else
				{
					particleSystem.Play(true);
				}
			}
			else
			{
				particleSystem.Stop(true);
			}
		}
	}
}
