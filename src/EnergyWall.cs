/*
 * Places an EnergyWall monster for config.EffectDuration. The start point comes from touch input
 * if one was given. Otherwise it is set AttackRange2 ahead of the target along the target player's
 * default direction, or failing that, at the caster's position. After placing the wall, the start
 * point and aim marker are cleared. Targets are ranked by how many enemies versus friends lie in
 * the stretch the wall covers.
 */
using UnityEngine;

public class EnergyWall : AttackSpell
{
	public Transform AimPointPrefab;

	private Transform   aimPoint;
	private GraphPosition?	startPosition;

	private float	monsterSpeed;

	public override void ManualStart(SpellContainer spellContainer, PlayerClass player, Attackable caster, MobAnimator animator)
	{
					base.ManualStart(spellContainer, player, caster, animator);
					// The wall's speed is read once from the EnergyWall monster config at this
					// spell's level and used by GetVictimEstimation.
					monsterSpeed = MonstersSetup.GetMonsterLevelConfig(MonsterKind.EnergyWall, config.Level).UnitLevelConfig.Speed;
	}

	public override bool WantsTarget
	{
					get
					{
									return false;
					}
	}

	public	override	TouchInputKind	RequiresTouchInput
	{
					get
					{
									return TouchInputKind.GraphPosition;
					}
	}

	public override bool RequiresCaster
	{
					get
					{
									return false;
					}
	}

	public override bool CanBeTargeted(Attackable victim)
	{
					return player.IsEnemy(victim.player) && 
							FitCategory(victim);
	}

	protected internal	override	void	Effect(Vector3 casterPosition, Vector3 targetPosition, Attackable theTarget)
	{
					Monster monster = The.gameLogic.AddMonster(player, MonsterKind.EnergyWall, null, false, config.Level);
					// This is only used when no touch position was stored, so a touched point
					// always wins.
					if (theTarget != null && startPosition == null)
										startPosition = theTarget.graphTraveler.graph.GetShiftedPosition(theTarget.graphTraveler.graphPosition, theTarget.player.DefaultDirection, config.AttackRange2);
		
					if (startPosition == null && caster != null)
						startPosition = caster.graphTraveler.graphPosition;

					if (startPosition == null)
									throw new System.Exception("No target position");

					monster.graphTraveler.SetGraphPosition(startPosition.Value);
					// Cleared so a later cast does not reuse this position.
					startPosition = null;
					if (aimPoint != null)
					{
									Destroy(aimPoint.gameObject);
									aimPoint = null;
					}
					monster.RemoveMonsterIn(config.EffectDuration);
	}

	private	float	GetVictimEstimation(Attackable a)
	{
					// The stretch the wall covers is Duration × speed. It extends on the front or
					// back side depending on the player's default direction.
					float startOffset = config.Duration * monsterSpeed;

					float target = 0;
					float friend = 0;
					float frontOffset = player.DefaultDirection == GraphDirection.Left ? startOffset : 0f;
					float backOffset = player.DefaultDirection == GraphDirection.Right ? startOffset : 0f;

					foreach (Attackable other in The.Cells.GetAttackablesInRangeAllPlayers(a.Position, frontOffset, backOffset))
					{
									if (other.player.IsFriend(player))
									{
													++friend;
									}
									else if (other.player.IsEnemy(player))
									{
													++target;
									}
					}

					// Example: 4 enemies and 1 friend give 4 / (1+1) = 2. With no friends, the
					// score is the enemy count.
					return target/(1+friend);
	}

	internal	override	bool	IsBetterTarget(Attackable a, Attackable b)
	{
					return GetVictimEstimation(a) > GetVictimEstimation(b);
	}

	public	override	bool	ProcessGraphTouchInput(GraphPosition position)
	{
					startPosition = position;
					Vector3 pos = position.GetGraphPosition();
					if (aimPoint == null)
					{
									aimPoint = Instantiate(AimPointPrefab, pos, Quaternion.identity) as Transform;
					}
					else
					{
									aimPoint.transform.position = pos;
					}

					return true;
	}
}
