/// <summary>
/// Plays the legacy animation while walking and stops it otherwise.
/// </summary>
public class MobAnimatorAnimateOnWalk : MobAnimatorEmpty
{
	public override bool Walking
	{
		set
		{
			if (value)
			{
				animation.Play();
			}
			else
			{
				animation.Stop();
			}
			base.Walking = value;
		}
	}
}
