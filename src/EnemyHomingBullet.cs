/*
 * Enemy bullet that tweens once, over one second, to the player's x given at creation and 50 below
 * the screen. Update only spins and blinks it.
 */
using UnityEngine;

public class EnemyHomingBullet : GSpriteEnemyWeaponGameObject {

	private int _frameCount;

	private float _scale = 10.0f;
	/// <summary>
	/// Grows a quarter per level, so level 8 adds 2. Here it sets only the spin rate.
	/// </summary>
	public float _speedY = RXRandom.Range (6.0f, 10.0f) + GMain.instance.level * 0.25f;
	// Constructor
	public EnemyHomingBullet(float playerX) : base ("bullet_3x3") {
		scale = _scale;
		// It is drawn twice as tall as it is wide.
		_scaleY = _scale * 2;
		color = Color.white;
		Go.to (this, 1.0f, new TweenConfig().floatProp("x", playerX).floatProp("y", -Futile.screen.halfHeight - 50));
	}

	public override void Update () {

		rotation += (_speedY * 2);

		if(_frameCount % 10 == 0) {
			color = Color.cyan;
		}

		if(_frameCount % 20 == 0) {
			color = Color.white;
		}

		_frameCount += 1;
	}
}
