/// <summary>
/// Contract for effects that an animator plays and stops against a target; the abstract class makes
/// them attachable components.
/// </summary>
public interface IMobAnimatorEffect
{
	void Play(MobAnimator parent, Attackable target);
	
	void Stop(MobAnimator parent, Attackable target);
}

public abstract class MobAnimatorAbstractEffect : Script, IMobAnimatorEffect
{
	public abstract void Play(MobAnimator parent, Attackable target);

	public abstract void Stop(MobAnimator parent, Attackable target);
}
