/*
 * The hero's steam shot, whose damage grows over consecutive shots. Each shot raises the shot
 * number up to maxShotLevel, and Update resets it to 0 once timeBetweenShots has passed since the
 * last shot. ActivateFlamethrower switches to flamethrower mode, which changes the animation kind
 * and the cost and makes Effect fire the flamethrower instead of the shot; Update switches back
 * when the timer ends. Casting slows the hero with a 0.8 speed modifier through the cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SteamShot : HeroDefaultSpell 
{
	public float timeBetweenShots;
	public float damageKoef;
	public int maxShotLevel;

	private int lastShotNumber;
	private float lastShot;
	private SpellKind currentSpellKind;
	private GameResources shotCostResources;
	private Timer flamethrowerTimer;
	private ActivateFlamethrower activateFlamethrower;

	public override bool RequiresCaster { get { return true; } }

	public override bool WantsTarget { get { return false; } }

	public override void ManualStart(SpellContainer spellContainer, PlayerClass player, Attackable caster, MobAnimator animator)
	{
		base.ManualStart(spellContainer, player, caster, animator);
		currentSpellKind = prefabConfig.SpellKind;
	}

	protected internal override void Effect(Vector3 effectPosition, Vector3 victimPosition, Attackable theTarget) {
		if (flamethrowerTimer == null)
		{
			base.Effect(effectPosition, victimPosition, theTarget);
			lastShot = Time.time;
			lastShotNumber = GetCurrentShotNumber();

			if (listener != null) {
				listener.SetSpellStage(lastShotNumber);
			}
		}
		else if(!flamethrowerTimer.IsEnded())
		{
			activateFlamethrower.Fire();
		}
	}

	protected override float GetBaseAttackDamage() {
		// Example: damageKoef 0.2 and shot number 3 give 1 + 2 * 0.2 = 1.4 times base damage; the
		// first shot is unscaled.
		return base.GetBaseAttackDamage() * (1 + (GetCurrentShotNumber() - 1)*damageKoef);
	}

	/// <summary>
	/// Simulates consecutive hits, advancing lastShotNumber so that each hit uses the next scaled
	/// damage, and restores it afterwards. It keeps going while total damage is at most HP, so it
	/// counts the hits needed to exceed HP.
	/// </summary>
	public override int GetNeededShotCountToKill(Attackable victim) {
		var lastTempShotNumber = lastShotNumber;
		var hitCount = 0;
		var hpLeft = (float)0;
		
		while (hpLeft <= victim.HP)
		{
			hpLeft += GetDamage(victim);
			lastShotNumber = GetCurrentShotNumber();
			hitCount++;
		}
		lastShotNumber = lastTempShotNumber;
		return hitCount;
	}

	void Update() {
		// Once the gap since the last shot passes timeBetweenShots, the combo restarts; while idle
		// this runs every frame and also resets the listener's stage.
		if(lastShot + timeBetweenShots < Time.time) {
			lastShotNumber = 0;

			if (listener != null) {
				listener.SetSpellStage(lastShotNumber);
			}
		}
		

		//Deal with flame thrower heat
		if (flamethrowerTimer != null && flamethrowerTimer.IsEnded())
		{
			flamethrowerTimer = null;
			currentSpellKind = SpellKind.SteamShot;
		}
	}

	/// <summary>
	/// Next shot number, starting from 1: 0 after a reset gives 1, and the result never exceeds
	/// maxShotLevel.
	/// </summary>
	private int GetCurrentShotNumber() {
		return Mathf.Min(lastShotNumber + 1, maxShotLevel);
	}

	public override bool OnManualDequeue()
	{
		return false;
	}

	public override GameResources CastCost
	{
		get
		{
			// In flamethrower mode the cost given to ActivateFlamethrower is used instead of the
			// config cost.
			if (currentSpellKind == SpellKind.SteamShot)
				return base.CastCost;
			else 
				return shotCostResources;
		}
	}

	protected override IEnumerator SpellAction(Attackable target) {
		yield return StartCoroutine(HeroDefaultSpellAction());
		// Each wait is followed by a caster check; if that check fails, the coroutine ends before
		// RemoveModifier runs.
		if (!CheckCaster()) yield break;
		mfloat.Modifier m = monster.graphTraveler.AddSpeedModifier(0.8f, config.CooldownDelay + config.CastTime);
		yield return StartCoroutine(DoCooldown());
		if (!CheckCaster()) yield break;
		monster.graphTraveler.Speed.RemoveModifier(m);
	}

	public override List<KeyValuePair<string, string>> ToPopup(SpellLevelConfig currentConfig, SpellKind kind) {
		var result = new List<KeyValuePair<string, string>>();
		// Only the cooldown (up to three decimals) and the damage are listed; base entries are not
		// appended.
		toList("CooldownDelay", string.Format("{0:0.###}", currentConfig.CooldownDelay), result);
		toList("AttackDamage", currentConfig.AttackDamage, result);
		return result;
	}

	public override SpellKind animatorSpellKind { get { return currentSpellKind; } }

	/// <summary>
	/// The Timer created here is what Effect and Update poll to decide whether flamethrower mode is
	/// still on.
	/// </summary>
	public void ActivateFlamethrower(float duration, GameResources newCost, ActivateFlamethrower activateFlamethrower)
	{
		flamethrowerTimer = new Timer(duration);
		currentSpellKind = SpellKind.FlameThrower;
		shotCostResources = newCost;
		this.activateFlamethrower = activateFlamethrower;
	}
}
