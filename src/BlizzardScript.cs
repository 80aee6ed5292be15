/*
 * Runs a blizzard area spell. After InitialDelay it fires ShotAmount waves, DelayBetweenShots
 * apart. Each wave freezes and hits enemies within AttackRange2 of this object that fit the
 * config's categories. When the waves are done, the object destroys itself over the network.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BlizzardScript : MassAttackScript
{
	public Frozen   hastePrefab;
	public SoundPool AttackSound;

	public override	void	ManualStart(SpellLevelConfig config, PlayerClass player)
	{
					StartCoroutine(Action(config, player));
	}

	IEnumerator Action(SpellLevelConfig config, PlayerClass player)
	{
					yield return new WaitForSeconds(InitialDelay);

					for (int i = 0; i < ShotAmount; i++)
					{
									AttackSound.Play(Camera.main.gameObject);

									List<Attackable> victims = new List<Attackable>();
									// Victims are collected into a fresh list before any hits are
									// applied.
									victims.AddRange(The.Cells.GetAttackablesInRange(player.Enemies, transform.position, config.AttackRange2));
					
									foreach (Attackable victim in victims)
									{
													if (!config.FitCategory(player, victim))
														continue;
										
													// Healing and Acid buffs are removed from each
													// victim before Frozen is applied.
													victim.buffs.RemoveBuff(BuffType.Healing);
													victim.buffs.RemoveBuff(BuffType.Acid);
													Frozen.TryAddBuff(hastePrefab, config.EffectPower, config.EffectDuration, victim, BuffType.Frozen, player);
												
													victim.HitWithConfig(config, player);
									}
									yield return new WaitForSeconds(DelayBetweenShots);
					}
					NetworkLogic.NetworkDestroy(gameObject);
	}
}
