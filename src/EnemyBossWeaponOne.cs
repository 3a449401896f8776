/*
 * Boss projectile drawn from "bullet_3x3" at ten times size. A Straight shot falls by its own
 * speed in Update, while a rain shot moves only through the tweens StartRain builds. Every shot
 * spins and blinks in Update.
 */
using UnityEngine;

public class EnemyBossWeaponOne : GSpriteEnemyWeaponGameObject {

	public enum WeaponType {
		None,
		Straight,
		Rain
	}

	private int _frameCount;


	public WeaponType weaponType;

	public int index;
	private float _scale = 10.0f;
	/// <summary>
	/// Each instance gets its own random value from 6 to 10, plus a tenth of the level, so level 20
	/// adds 2. This value sets both fall speed and spin.
	/// </summary>
	public float _speedY = RXRandom.Range (6.0f, 10.0f) + GMain.instance.level * 0.1f;
	// Constructor
	public EnemyBossWeaponOne(WeaponType wType) : base ("bullet_3x3") {
		color = Color.white;
		scale = _scale;
		weaponType = wType;
	}

	public void StartRain () {
		float xx = 0;

		// Index 1 or 3 puts the column 50 units inside the left or right side. Any other index,
		// including 2, uses x 0.
		switch(index) {
			case 1:
				xx = GMain.instance.leftSide + 50;
				break;
			case 2:
				xx = 0;
				break;
			case 3:
				xx = GMain.instance.rightSide - 50;
				break;
		}
		Tween t00 = new Tween(this, 0.5f, new TweenConfig().floatProp("x", xx));

		Tween t0 = new Tween(this, 0.5f, new TweenConfig().floatProp("x", GMain.instance.playerX + RXRandom.Range(-25.0f, 25.0f), false).floatProp("y", -Futile.screen.halfHeight - 50));

		TweenChain tc0 = new TweenChain();
		// The shot slides to its column in half a second, waits a random whole-number delay, then
		// dives to within 25 of the player's current x and 50 below the screen.
		tc0.append(t00).appendDelay(RXRandom.Range(1, 3)).append(t0);
		tc0.play();
	}

	public override void Update () {

		if(weaponType == WeaponType.Straight) {
			y -= _speedY;
		}

		rotation += (_speedY * 2);

		// On frames 0, 20 and 40 both checks pass, and white wins. Frames 10 and 30 turn it cyan,
		// so it shows cyan for ten frames out of every twenty.
		if(_frameCount % 10 == 0) {
			color = Color.cyan;
		}

		if(_frameCount % 20 == 0) {
			color = Color.white;
		}

		_frameCount += 1;
	}
}
