/*
 * Boss form of the burnt-orange enemy: scale 14, kill count 250, able to fire. It flips between
 * two images faster when not in grouped movement. Its Update moves it through
 * EnemyMovementCalculation when boss is set, and rolls for a weapon whenever fireRan equals 1
 * inside the play area.
 */
using UnityEngine;

public class EnemyFourBoss : GSpriteEnemyGameObject {
	private static int numFrames = 2;
	public static int _life = 1;

	private float _center_x;

	private int _frameCount;
	private int _frameIndex;
	private int _frameMod;
	private FAtlasElement[] _frameElements;

	public float angle;
	public float radius = 75.0f;

	// Constructor
	public EnemyFourBoss() : base("enemy4_10x10_1") {
		scale = 14.0f;
		killCount = 250;
		speedX = 13.0f;
		speedY = 18.0f;
		color = GMain.instance.burntOrange;
		movementTrait = 1;
		canFire = true;

		_frameElements = new FAtlasElement[numFrames];

		FAtlasManager atlasManager = Futile.atlasManager;
		_frameElements[0] = atlasManager.GetElementWithName("enemy4_10x10_1");
		_frameElements[1] = atlasManager.GetElementWithName("enemy4_10x10_2");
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

		// Animation speeds up to every 7 frames outside grouped movement. Because the modulus
		// applies to the running counter, switching modes can flip the image at once. For example,
		// at frame 14 the switch to 7 gives a remainder of 0.
		if(!groupedMovement) {
			_frameMod = 7;
		} else {
			_frameMod = 10;
		}

		if(_frameCount % _frameMod == 0) {
			_frameIndex = (_frameIndex + 1) % numFrames;
			element = _frameElements[_frameIndex];
		}

		_frameCount += 1;
		base.Redraw (shouldforceDirty, shouldUpdateDepth);
	}

	public override void Update () {
		if(!isPaused) {
			// Grouped traits 1 and 2 pick GroupedMovementOne and GroupedMovementThree. Otherwise
			// trait 1 follows the Bezier path and trait 2 uses PatternPositionTwo; any other value
			// leaves it still.
			if(boss){
				if(groupedMovement) {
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
				// Fires only while x lies inside the screen narrowed by gameScreenOffset on both
				// sides.
				if(fireRan == 1 && x > -Futile.screen.halfWidth + GMain.instance.gameScreenOffset && x < Futile.screen.halfWidth - GMain.instance.gameScreenOffset) {
					// 2 and 5 both give BossWeaponOne. 4 rains only when grouped and a coin flip
					// passes, and values above 5 skip the shot.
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
				// A new fireRan is drawn on every unpaused frame, even when nothing fired.
				fireRan = GetFireRan(this);
			}
		}
	}
}
