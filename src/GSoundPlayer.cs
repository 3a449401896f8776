/// <summary>
/// Gathers fixed sound and music calls as static wrappers over FSoundManager, each pairing one clip
/// name with a set volume. Effects go through PlaySound and background tracks through PlayMusic.
/// Volumes range from 0.025 for the typing sound to 0.7 for hits, so changing a level means editing
/// its wrapper.
/// </summary>
public class GSoundPlayer
{

	public static void PlayLaserSound()
	{
		FSoundManager.PlaySound("laser", 0.4f);
	}

	public static void PlayLaserSound2() {
		FSoundManager.PlaySound("laser2", 0.4f);
	}
	

	public static void PlayBossOneHitSound()
	{
		FSoundManager.PlaySound("boss1_hit", 0.4f);
	}

	public static void PlayGameMusic()
	{
		FSoundManager.PlayMusic("weirdo_music", 0.4f);
	}

	public static void PlayBossMusic()
	{
		FSoundManager.PlayMusic("song1", 0.3f);
	}


	public static void PlayTitleMusic()
	{
		FSoundManager.PlayMusic("start", 0.5f);
	}

	public static void PlayIntroSound() {
		FSoundManager.PlaySound("intro", 0.3f);
	}

	public static void PlayHitSound()
	{
		FSoundManager.PlaySound("hit", 0.7f);
	}

	public static void PlayLifeBonusSound()
	{
		FSoundManager.PlaySound("life_bonus", 0.1f);
	}

	public static void PlayStoryMusic()
	{
		FSoundManager.PlayMusic("alien_sound", 0.4f);
	}

	public static void PlayTypeSound()
	{
		FSoundManager.PlaySound("alien1", 0.025f);
	}


}
