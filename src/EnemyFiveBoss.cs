/*
 * Boss form of the yellow enemy: scale 14, kill count 320, and able to fire. Redraw cycles three
 * images every ten calls. While not paused, Update moves it with an EnemyMovementCalculation
 * routine if boss is set. If canFire is set and fireRan equals 1 while it is inside the play area,
 * it may also spawn a weapon, then draws a new fireRan.
 */
using UnityEngine;

public class EnemyFiveBoss : GSpriteEnemyGameObject {
	private static int numFrames = 3;
	public static int _life = 1;

	private float _center_x;

	private int _frameCount;
	private int _frameIndex;
	private FAtlasElement[] _frameElements;

	public float angle;
	public float radius = 75.0f;


	// Constructor
	public EnemyFiveBoss() : base("enemy5_10x10_1") {
		scale = 14.0f;
		killCount = 320;
		speedX = 13.0f;
		speedY = 18.0f;
		color = GMain.instance.yellowTripper;
		// Trait 1 selects BezierPathMovement when the boss is not in grouped movement.
		movementTrait = 1;
		canFire = true;

		_frameElements = new FAtlasElement[numFrames];

		FAtlasManager atlasManager = Futile.atlasManager;
		_frameElements[0] = atlasManager.GetElementWithName("enemy5_10x10_1");
		_frameElements[1] = atlasManager.GetElementWithName("enemy5_10x10_2");
		_frameElements[2] = atlasManager.GetElementWithName("enemy5_10x10_3");
	}

	public float center_x {
		get {
			return _center_x;
		}
		set {
			_center_x = value;
		}
	}

	public override void Redraw (bool shouldforceDirty, bool shouldUpdateDepth) {

		if(_frameCount % 10 == 0) {
			_frameIndex = (_frameIndex + 1) % numFrames;
			element = _frameElements[_frameIndex];
		}

		_frameCount += 1;
		base.Redraw (shouldforceDirty, shouldUpdateDepth);
	}

	public override void Update () {

		if(!isPaused) {
			if(boss){
				if(groupedMovement) {
					// Grouped traits 1 and 2 map to GroupedMovementOne and GroupedMovementThree.
					// Any other trait leaves the boss where it is this frame.
					if(groupedMovementTrait == 1) {
						EnemyMovementCalculation.GroupedMovementOne(this);
					} else if (groupedMovementTrait == 2) {
						EnemyMovementCalculation.GroupedMovementThree(this);
					}
				} else {
					if(movementTrait == 1) {
						EnemyMovementCalculation.BezierPathMovement (this);
					} else if (movementTrait == 2) {
						EnemyMovementCalculation.PatternPositionTwo (this);
					}
				}
			}

			if(canFire) {
				// It fires only when x lies inside the screen width shrunk by gameScreenOffset on
				// each side.
				if(fireRan == 1 && x > -Futile.screen.halfWidth + GMain.instance.gameScreenOffset && x < Futile.screen.halfWidth - GMain.instance.gameScreenOffset) {
					// Values 2 and 5 both fire BossWeaponOne, so it is picked twice as often.
					// Value 4 gives rain only while grouped and on a coin flip. Any value above 5
					// fires nothing.
					int fireWhat = RXRandom.Range(1, 8);
					if(fireWhat == 1) {
						CreateEnemyHomingWeapon();
					} else if(fireWhat == 2) {
						CreateEnemyBossWeaponOne();
					} else if (fireWhat == 3) {
						CreateEnemySpreadWeapon();
					} else if (fireWhat == 4) {
						if(groupedMovement) {
							if(RXRandom.Bool()) {
								CreateEnemyWeaponRain();
							}
						}
					} else if (fireWhat == 5) {
						CreateEnemyBossWeaponOne();
					}
				}
				// fireRan is redrawn on every unpaused frame that canFire holds, whether or not a
				// shot went out.
				fireRan = GetFireRan(this);
			}
		}
	}
}
