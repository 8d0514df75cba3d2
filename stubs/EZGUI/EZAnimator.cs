// Small replacement for EZ GUI's EZAnimator, written from the game's calls: the game starts no
// EZAnimator animations; it only pauses and resumes the pump and stops an object's animations,
// so these have nothing to act on (panel transitions run in UIManager, sprites in SpriteAnimationPump).
public class EZAnimator
{
	static EZAnimator s_instance;

	public static EZAnimator instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new EZAnimator();
			}
			return s_instance;
		}
	}

	public void StartAnimationPump()
	{
	}

	public static void StopAnimationPump()
	{
	}

	public void Stop(object target)
	{
	}
}
