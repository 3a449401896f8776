/*
 * Enemy bullet that moves down by a fixed per-instance speed on each Update, spins in proportion
 * to that speed, and switches its tint between the enemy color (every 15 frames) and white (every
 * 25).
 */
using System;


public class EnemyBulletOne : GSpriteEnemyWeaponGameObject
{	

	private int _frameCount = 0;

	private UnityEngine.Color eColor;

	private float _scale = 7;

	public float _speedY = RXRandom.Range (3, 6)+ (GMain.instance.level * 0.1f);

	public EnemyBulletOne (UnityEngine.Color enemyColor) : base ("bullet_3x3")
	{		
		scaleY = _scale;
		scaleX = (_scale/3);	

		color = UnityEngine.Color.white;
		eColor = enemyColor;
	}

	public override void Update ()
	{
						
		y -= _speedY;

		rotation += _speedY*2;

		if (_frameCount % 15 == 0) 
		{
			color = eColor;
		}

		if (_frameCount % 25 == 0) 
		{
			color = UnityEngine.Color.white;
		}

		_frameCount += 1;
	}
}
