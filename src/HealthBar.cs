/*
 * Draws a unit's health bar, and optionally an energy or bullet bar below it, as pairs of spawned
 * planes: a coloured filled part and a black empty part that split the configured bar width by the
 * current fraction. ManualStart must run first to read the config and create the planes.
 * LateUpdate then calls UpdateBarSize every frame, which snaps the fractions to segments, rescales
 * only when a segment changes and repositions the planes every time. SetOffset and ClearOffset let
 * outside code stack several bars vertically. SetVisible and ShowHealthbar decide whether anything
 * renders, and OnDestroy removes the planes.
 */
using UnityEngine;

[RequireComponent(typeof (Attackable))]
public class HealthBar : Script
{
	/// <summary>
	/// When true, each entry point returns early and no planes are ever created, so the plane
	/// fields stay null.
	/// </summary>
	public bool disabled = false;
	internal Attackable attackable;
	/// <summary>
	/// Set in ManualStart from a positive MaxEnergy; every use of the energy planes is guarded by
	/// it because they exist only then.
	/// </summary>
	private bool needEnergy;

	private Vector3 offset;
	private GameObject leftPlane;
	private GameObject rightPlane;
	internal HPListener hpListener;
	internal EnergyListener energyListener;
	/// <summary>
	/// While false, UpdateBarSize hides all planes even if ShowHealthbar holds.
	/// </summary>
	internal bool visible = true;

	//energy
	private GameObject leftPlaneEnergy;
	private GameObject rightPlaneEnergy;
	
	private Vector3 origin;
	private UnitLevelConfig config;
	private const float BarSegmenCount = 8f;
	/// <summary>
	/// Starts at 8, but in bullet mode GetEnergySegment replaces it with MaxEnergy so that each
	/// bullet is one segment.
	/// </summary>
	private float energyBarSegmenCount = 8f;

	/// <summary>
	/// A fraction computed from a percent in 0 to 1 never equals -1, so the first UpdateBarSize
	/// always applies the scales.
	/// </summary>
	private float currentHpSegment = -1f;
	private float currentEnergySegment = -1f;

	/// <summary>
	/// The transform the bars follow and whose rotation turns the anchor offset; ClearOffset points
	/// it at this object's own transform.
	/// </summary>
	private Transform unit;
	private Vector3 energyOffset;

	/// <summary>
	/// Number of stacked bars given to SetOffset; a value above 1 forces the bar to show in
	/// ShowHealthbar.
	/// </summary>
	private int totalCount;

	/// <summary>
	/// Toggles the renderers at once, but the next LateUpdate recomputes them from this flag
	/// together with ShowHealthbar, so passing true keeps bars shown only while ShowHealthbar also
	/// holds.
	/// </summary>
	public void SetVisible(bool aVisible)
	{
		visible = aVisible;
		// The flag is stored before this check, so it stays current even though there are no
		// planes to toggle.
		if (disabled)
			return;

		leftPlane.renderer.enabled = aVisible;
		rightPlane.renderer.enabled = aVisible;

		if (needEnergy)
		{
			leftPlaneEnergy.renderer.enabled = aVisible;
			rightPlaneEnergy.renderer.enabled = aVisible;
		}
	}
	
	internal void ManualStart()
	{
		if (disabled)
			return;
		
		attackable = GetComponentAssert<Attackable>();
		config = attackable.config;
		
		origin = config.HealthBarOffset;
		// A MaxEnergy of zero or below float.Epsilon gets no energy planes at all.
		needEnergy = config.MaxEnergy > float.Epsilon;
		
		// Resets offset and totalCount and anchors to this transform before the first layout.
		ClearOffset();
		
		// Puts the energy bar one bar height below the health bar, e.g. HealthBarSize.y 0.1 gives
		// an offset of -0.1.
		energyOffset = new Vector3(0, -config.HealthBarSize.y * 1, 0);
		
		string hpBarName;
		// Enemy is tested first, then friend; any other relation to the local player gets the gray
		// fill.
		if (The.Players.Local.IsEnemy(attackable.player))
			hpBarName = "HealthBar/HealthBarRed";
		else if (The.Players.Local.IsFriend(attackable.player))
			hpBarName = "HealthBar/HealthBarGreen";
		else
			hpBarName = "HealthBar/HealthBarGray";
		
		leftPlane = Instantiate(Resources.Load(hpBarName, typeof (GameObject))) as GameObject;
		rightPlane = Instantiate(Resources.Load("HealthBar/HealthBarBlack", typeof (GameObject))) as GameObject;
		
		//energy!
		if (needEnergy)
		{
			// Bullet textures are tiled once per bullet by UpdateBarSize rather than stretched.
			if (attackable.ShowBullets)
			{
				leftPlaneEnergy = Instantiate(Resources.Load("HealthBar/BulletBarBlue", typeof (GameObject))) as GameObject;
				leftPlaneEnergy.name = transform.name + " Blue";
				rightPlaneEnergy = Instantiate(Resources.Load("HealthBar/BulletBarBlack", typeof (GameObject))) as GameObject;
				rightPlaneEnergy.name = transform.name + " Black";
			}
			else
			{
				leftPlaneEnergy = Instantiate(Resources.Load("HealthBar/EnergyBarBlue", typeof (GameObject))) as GameObject;
				leftPlaneEnergy.name = transform.name + " Blue";
				rightPlaneEnergy = Instantiate(Resources.Load("HealthBar/EnergyBarBlack", typeof (GameObject))) as GameObject;
				rightPlaneEnergy.name = transform.name + " Black";
			}
		}
		
		leftPlane.name = transform.name + " Green";
		rightPlane.name = transform.name + " Red";
		
		// Lays the bars out at once so they are correct before the first LateUpdate.
		UpdateBarSize();
	}

	/// <summary>
	/// When the bar should show, HP (and energy) are quantized, planes are reshaped only when the
	/// quantized value changes and are repositioned relative to unit on every call; otherwise all
	/// planes are hidden.
	/// </summary>
	private void UpdateBarSize()
	{
		if (ShowHealthbar() && unit != null && visible)
		{
			float hpPercentage = attackable.HpPercent;
			if (hpListener != null)
				hpListener.updateHp(attackable.HpPercent);

			// Ceiling rounding: HP 0.3 gives ceil(2.4)=3, so 0.375, which means any HP above zero
			// shows at least one segment.
			float newSegment = GetHpSegment(hpPercentage);
			float newPercentage = newSegment;
			float newDiff = 1f - newSegment;
			leftPlane.renderer.enabled = true;
			rightPlane.renderer.enabled = true;
			
			// Exact comparison works because both values are multiples of 1/8 computed the same
			// way.
			if (newSegment != currentHpSegment)
			{
				currentHpSegment = newSegment;
				leftPlane.transform.localScale = new Vector3(config.HealthBarSize.x * newPercentage, config.HealthBarSize.y, 0);
				rightPlane.transform.localScale = new Vector3(config.HealthBarSize.x * newDiff, config.HealthBarSize.y, 0);
				// Texture scale p with offset 1-p shows only the last p of the fill texture
				// instead of squeezing the whole texture into the shorter plane.
				leftPlane.transform.renderer.material.mainTextureScale = new Vector2(newPercentage, 1);
				leftPlane.transform.renderer.material.mainTextureOffset = new Vector2(1 - newPercentage, 0);
				rightPlane.transform.renderer.material.mainTextureScale = new Vector2(newDiff, 1);
			}

			// The planes meet at the fill boundary: with width 2 and p 0.375 the left plane (0.75
			// wide) centres at -0.625 and spans -1 to -0.25, and the right one (1.25 wide) centres
			// at +0.375 and spans -0.25 to 1. The shift is along world X, added after the rotated
			// anchor.
			leftPlane.transform.position = unit.transform.position + unit.rotation * (origin + offset) - new Vector3(config.HealthBarSize.x * newDiff / 2, 0, 0);
			rightPlane.transform.position = unit.transform.position + unit.rotation * (origin + offset) + new Vector3(config.HealthBarSize.x * newPercentage / 2, 0, 0);

			//energy bar
			if (needEnergy)
			{
				float energyPercentage = attackable.EnergyPercent;
				if (energyListener != null)
					energyListener.updateEnergy(attackable.EnergyPercent);

				float newEnergySegment = GetEnergySegment(energyPercentage);
				float newEnergyPercentage = newEnergySegment;
				float newEnergyDiff = 1f - newEnergySegment;
				
				if (attackable.config.MaxEnergy > float.Epsilon)
				{
					leftPlaneEnergy.renderer.enabled = visible;
					rightPlaneEnergy.renderer.enabled = visible;
				}

				// In bullet mode the factor energyBarSegmenCount / BarSegmenCount / bulletMaxCount
				// works out to 1, so bullet planes get the same widths as energy planes and differ
				// only in their fixed 0.25 height and texture tiling.
				float bulletMaxCount = energyBarSegmenCount / BarSegmenCount;
				
				// A tolerance is used here because the segment count can change with MaxEnergy, so
				// the fractions are not always multiples of 1/8.
				if (Mathf.Abs(newEnergySegment - currentEnergySegment) > 0.0001f)
				{
					currentEnergySegment = newEnergySegment;
					
					if (attackable.ShowBullets)
					{
						leftPlaneEnergy.transform.localScale = new Vector3(config.HealthBarSize.x * newEnergyPercentage * energyBarSegmenCount / BarSegmenCount / bulletMaxCount, 0.25f, 0);
						rightPlaneEnergy.transform.localScale = new Vector3(config.HealthBarSize.x * newEnergyDiff * energyBarSegmenCount / BarSegmenCount / bulletMaxCount, 0.25f, 0);
						
						// The texture repeats once per bullet; with MaxEnergy 6 and energy 0.5 the
						// segment is 3/6, giving a scale of -3, i.e. three bullet tiles, with the
						// negative sign reversing the tiling direction.
						leftPlaneEnergy.transform.renderer.material.mainTextureScale = new Vector2(-energyBarSegmenCount * newEnergyPercentage, 1);
						leftPlaneEnergy.transform.renderer.material.mainTextureOffset = new Vector2(0, 0);
						rightPlaneEnergy.transform.renderer.material.mainTextureScale = new Vector2(-energyBarSegmenCount * newEnergyDiff, 1);
					}
					else
					{
						leftPlaneEnergy.transform.localScale = new Vector3(config.HealthBarSize.x * newEnergyPercentage, config.HealthBarSize.y, 0);
						rightPlaneEnergy.transform.localScale = new Vector3(config.HealthBarSize.x * newEnergyDiff, config.HealthBarSize.y, 0);
						
						leftPlaneEnergy.transform.renderer.material.mainTextureScale = new Vector2(newEnergyPercentage, 1);
						leftPlaneEnergy.transform.renderer.material.mainTextureOffset = new Vector2(1 - newEnergyPercentage, 0);
						rightPlaneEnergy.transform.renderer.material.mainTextureScale = new Vector2(newEnergyDiff, 1);
					}
				}
				
				if (attackable.ShowBullets)
				{
					// Same meeting-point layout as the health planes, lowered by energyOffset.
					leftPlaneEnergy.transform.position = unit.transform.position + unit.rotation * (origin + offset + energyOffset) - new Vector3(config.HealthBarSize.x * newEnergyDiff * (energyBarSegmenCount / BarSegmenCount) / 2/ bulletMaxCount, 0, 0);
					rightPlaneEnergy.transform.position = unit.transform.position + unit.rotation * (origin + offset + energyOffset) + new Vector3(config.HealthBarSize.x * newEnergyPercentage * (energyBarSegmenCount / BarSegmenCount) / 2 / bulletMaxCount, 0, 0);
				}
				else
				{
					leftPlaneEnergy.transform.position = unit.transform.position + unit.rotation * (origin + offset + energyOffset) - new Vector3(config.HealthBarSize.x * newEnergyDiff / 2, 0, 0);
					rightPlaneEnergy.transform.position = unit.transform.position + unit.rotation * (origin + offset + energyOffset) + new Vector3(config.HealthBarSize.x * newEnergyPercentage / 2, 0, 0);
				}
			}
		}
		else
		{
			leftPlane.renderer.enabled = false;
			rightPlane.renderer.enabled = false;
			
			if (needEnergy)
			{
				leftPlaneEnergy.renderer.enabled = false;
				rightPlaneEnergy.renderer.enabled = false;
			}
		}
	}

	/// <summary>
	/// Uses rounding rather than a ceiling: with 8 segments, energy 0.3 gives round(2.4)=2, so
	/// 0.25, and low energy can show as empty. In bullet mode it also overwrites
	/// energyBarSegmenCount, which UpdateBarSize reads afterwards, so it must be called before
	/// those reads.
	/// </summary>
	private float GetEnergySegment(float energy)
	{		
		if (attackable.ShowBullets)
			energyBarSegmenCount = attackable.config.MaxEnergy;

		return Mathf.Round(energy * energyBarSegmenCount) / energyBarSegmenCount;
	}

	private float GetHpSegment(float hp)
	{
		return Mathf.Ceil(hp * BarSegmenCount) / BarSegmenCount;
	}

	/// <summary>
	/// Runs after Update, so the bar tracks the unit's final position for the frame; a null
	/// leftPlane means ManualStart has not run yet.
	/// </summary>
	private void LateUpdate()
	{
		if (disabled)
			return;
		
		if (leftPlane != null)
		{
			UpdateBarSize();
		}
	}

	/// <summary>
	/// Requires a living unit that is visible apart from group fading, and then one of: stacking,
	/// damage with HP still above zero, energy below full, or a hero monster. A non-hero unit at
	/// full health and energy shows no bar.
	/// </summary>
	private bool ShowHealthbar()
	{
		return	attackable != null && attackable.IsAlive() && attackable.IsVisibleIgnoreGroup() &&
				(totalCount > 1 || ((float)attackable.HP > 0f && attackable.HpPercent < 0.9999f) || attackable.EnergyPercent < 0.9999f || (attackable.monster != null && attackable.monster.IsHero));
	}

	/// <summary>
	/// The planes are spawned without a parent, so they are not removed with this object and must
	/// be destroyed here.
	/// </summary>
	void OnDestroy()
	{
		if (disabled)
			return;
		
		Destroy(leftPlane);
		Destroy(rightPlane);
		
		if (needEnergy)
		{
			Destroy(leftPlaneEnergy);
			Destroy(rightPlaneEnergy);
		}
	}
	
	/// <summary>
	/// Returns the next free offset for stacking: base 0, height 0.1 and an energy bar give 0.2.
	/// When disabled it returns baseOffset unchanged, so it takes up no space.
	/// </summary>
	public float SetOffset(Transform _unit, float baseOffset, int totalCount)
	{
		if (disabled)
			return baseOffset;
		
		unit = _unit;
		offset = new Vector3(0, baseOffset, 0);
		this.totalCount = totalCount;
		return baseOffset + config.HealthBarSize.y * (needEnergy ? 2 : 1);
	}

	/// <summary>
	/// Restores the single-bar layout anchored to this object; totalCount 1 no longer forces the
	/// bar visible.
	/// </summary>
	public void ClearOffset()
	{
		if (disabled)
			return;
		
		offset = Vector3.zero;
		totalCount = 1; 
		
		if (transform != null)
			unit = transform;
	}
}
