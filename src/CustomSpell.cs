/// <summary>
/// Spell whose effect and enqueue behaviour are supplied as callbacks by other code. It needs no
/// target or caster, never accepts a victim, never prefers one target over another, and allows
/// duplication.
/// </summary>
public class CustomSpell : Spell
{
	public delegate	void	Callback();

	internal Callback EffectCallback;
	public    Callback EnqueueCallback;

	public override bool WantsTarget
	{
					get
					{
									return false;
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
					return false;
	}

	protected internal override	void Effect(UnityEngine.Vector3 casterPosition, UnityEngine.Vector3 targetPosition, Attackable theTarget)
	{
					// EffectCallback must be assigned before the effect fires, or this call
					// throws.
					EffectCallback();
	}

	internal	override	bool	IsBetterTarget(Attackable a, Attackable b)
	{
					return false;
	}

	public	override	bool	OnEnqueue(int queueSize)
	{
					// EnqueueCallback must also be assigned before queuing.
					EnqueueCallback();
					return false;
	}

	public override bool AllowDuplication
	{
					get
					{
									return true;
					}
	}
}
