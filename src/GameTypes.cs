/// <summary>
/// The screens GMain.GoToPage can show.
/// </summary>
public enum GPageType
{
	SplashPage,
	TitlePage,
	InGamePage,
	ScoresPage,
	StatsPage,
	GameOverPage
}

/// <summary>
/// What the ship fires. Bullet is the start of every run; the laser is armed with L1 while charges last.
/// </summary>
public enum WeaponType
{
	Bullet,
	DoubleBullet,
	TripleBullet,
	CyanLaser
}

/// <summary>
/// A laser shot grows while it flies (Creating) and shrinks away when it hits a boss (Disintegrating).
/// </summary>
public enum LaserState
{
	Creating,
	Disintegrating
}
