/*
 * A background speck spawns just above the top edge at a random horizontal position and falls each
 * time Update is called. On levels 9, 19, 29, 39 and 49 its speed climbs toward a cap; on all
 * other levels it eases back to its starting speed.
 */
using System;
using UnityEngine;

public class Background : FSprite
{
	public Background() : base("bullet_3x3")
	{
		this.scale = RXRandom.Range(1.2f, 2.2f);
		this.alpha = RXRandom.Range(0.1f, 0.4f);
		this.color = Color.white;
		this.x = RXRandom.Range(-Futile.screen.halfWidth + GMain.instance.gameScreenOffset, Futile.screen.halfWidth - GMain.instance.gameScreenOffset);
		// Starting one sprite height above the top edge makes it enter from off-screen.
		this.y = Futile.screen.halfHeight + this.height;

		// Field initializers run before this body, so _speedY already holds its random start value
		// here.
		_speedMin = _speedY;
		_speedMax = _speedY + 10f;
	}
	
	public void Update()
	{
		// step already includes _speedY, so movement scales with speed squared: speed 12 gives 144
		// units per second.
		float step = Time.smoothDeltaTime * _speedY;

		if(GMain.instance.level == 9)
		{
			if(_speedY < _speedMax)
				_speedY += 0.075f;

			this.y -= _speedY * step;
		}
		else if(GMain.instance.level == 19)
		{
			if(_speedY < _speedMax)
				_speedY += 0.075f;

			this.y -= _speedY * step;
		}
		else if(GMain.instance.level == 29)
		{
			if(_speedY < _speedMax)
				_speedY += 0.075f;

			this.y -= _speedY * step;
		}
		else if(GMain.instance.level == 39)
		{
			if(_speedY < _speedMax)
				_speedY += 0.075f;

			this.y -= _speedY * step;
		}
		else if(GMain.instance.level == 49)
		{
			if(_speedY < _speedMax)
				_speedY += 0.075f;

			this.y -= _speedY * step;
		}
		else
		{
			if(_speedY > _speedMin)
				_speedY -= 0.075f;

			this.y -= _speedY * step;
		}
	}
	
	private float _speedMax;
	private float _speedMin;
	private float _speedY = RXRandom.Range(12f, 24f);
}
