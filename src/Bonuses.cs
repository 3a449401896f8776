using UnityEngine;

/// <summary>
/// Pickups. Each falls from above the top of the screen at its own speed, and is active, so the ship
/// or a shot can take it, once it is in play.
/// </summary>
public abstract class FallingBonus : GSpriteBonusGameObject
{
	private readonly float _speed;
	private readonly float _spin;

	protected FallingBonus(string elementName, Color color, float speed, float spin) : base(elementName)
	{
		scale = 2.5f;
		this.color = color;
		_speed = speed;
		_spin = spin;
	}

	public override void Update()
	{
		y -= _speed;
		rotation += _spin;
		active = y < Futile.screen.halfHeight;
	}
}

public class LifeBonus : FallingBonus
{
	public LifeBonus() : base("life_bonus_10x10_1", GMain.instance.red, 1.5f, 0f)
	{
	}
}

public class CyanLaserBonus : FallingBonus
{
	public CyanLaserBonus() : base("laser_11x11_icon", GMain.instance.aqua, 1.5f, 3f)
	{
	}
}

public class DoubleBulletBonus : FallingBonus
{
	public DoubleBulletBonus() : base("bullet2_11x11_icon", GMain.instance.yellow, 1.75f, 0f)
	{
	}
}

public class TripleBulletBonus : FallingBonus
{
	public TripleBulletBonus() : base("bullet3_11x11_icon", GMain.instance.yellow, 1.75f, 0f)
	{
	}
}

/// <summary>
/// A coin. Shot, it breaks into five ScoreCoinBonusParticles; taken by the ship, into one.
/// </summary>
public class ScoreCoinBonus : FallingBonus
{
	public ScoreCoinBonus() : base("pixel_6x6_bordered", GMain.instance.yellow, 2f, 6f)
	{
	}
}

/// <summary>
/// A piece of a coin: a label showing the points it is worth, a fifth of the coin's, thrown out from
/// the coin and falling for the ship to catch. _life counts the frames it has left.
/// </summary>
public class ScoreCoinBonusParticle : FLabel
{
	public int _scoreBonus;
	public int _life = 240;

	private float _speedX = RXRandom.Range(-1.5f, 1.5f);
	private float _speedY = RXRandom.Range(2f, 5f);

	public ScoreCoinBonusParticle(Color color, float x, float y) : base(GMain.instance.font1, string.Empty)
	{
		_scoreBonus = GMain.instance.maxScoreCoinBonus / 5;
		text = _scoreBonus.ToString();
		this.color = color;
		this.x = x;
		this.y = y;
		scale = 0.4f;
	}

	public void Update()
	{
		x += _speedX;
		y += _speedY;
		_speedY -= 0.15f;
		_life--;
	}
}
