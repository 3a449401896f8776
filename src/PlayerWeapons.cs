using UnityEngine;

/// <summary>
/// The ship's shot. It flies up; a hit on a spinning boss sends it back down, where it can hit the
/// ship.
/// </summary>
public class Bullet : GSpriteWeaponGameObject
{
	private const float Speed = 14f;

	public Bullet() : base("bullet_3x3")
	{
		scaleX = 2f;
		scaleY = 4f;
		color = GMain.instance.yellow;
		killPower = 1;
		direction = "up";
	}

	public override void Update()
	{
		y += direction == "up" ? Speed : -Speed;
	}

	public void ChangeDirection()
	{
		direction = "down";
		playerCollision = true;
		color = GMain.instance.red;
	}
}

/// <summary>
/// The laser shot: a beam that grows from the ship as it flies up and passes through enemies. Its id
/// marks the enemies it has hit, so each is hurt once (0 means never hit).
/// </summary>
public class CyanLaser : GSpriteWeaponGameObject
{
	private const float Speed = 16f;
	private const float MaxScaleY = 40f;

	public CyanLaser(LaserState state) : base("bullet_3x3")
	{
		this.state = state;
		// The beam grows up from its foot, the point CreateBossPixelEffect measures from.
		anchorY = 0f;
		scaleX = 3f;
		scaleY = 1f;
		color = GMain.instance.aqua;
		killPower = 5;
		direction = "up";
		thisId = ++Player.lastId;
	}

	public LaserState state { get; set; }

	public override void Update()
	{
		if (state == LaserState.Creating)
		{
			y += Speed;
			scaleY = System.Math.Min(MaxScaleY, scaleY + Speed / 3f);
		}
	}
}
