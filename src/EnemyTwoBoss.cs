/*
 * Defines a boss enemy with a two-frame animation, a kill count of 200 and two weapons chosen at
 * random per shot. Update drives movement only while the boss flag is set and fires only inside
 * the playable width. It redoes the fireRan roll on each unpaused frame. Breakout waits, swells
 * the sprite and plays the rotation chain built by Flip. Half a second later it gives the enemy a
 * new start point and path.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


	public class EnemyTwoBoss : GSpriteEnemyGameObject
	{
		
		#region Variables/Interface

			//state
			private static int numFrames = 2;
			private int _frameCount;
			private int _frameIndex;
			private FAtlasElement[] _frameElements;

			//Number of Lives
			public static int _life = 1;

			//
			//Circle spline
			//

			public float angle = 0.0f;
			public float radius = 75.0f;
			public float center_x { get; set; }

		#endregion


		#region Unity LifeCylcle 
		
			public EnemyTwoBoss()
				:base( "enemy2_10x10_1" )
			{

				scale = 14.0f;
				killCount = 200;

				speedX = 13.0f;
				speedY = 18.0f;

				color = GMain.instance.aqua;

				// Trait 1 sends the boss along the Bezier path routine in Update.
				movementTrait = 1;

				canFire = true;

				//animation stuff
				_frameElements = new FAtlasElement[numFrames];
				FAtlasManager fAtlasManager = Futile.atlasManager;
				_frameElements[0] = fAtlasManager.GetElementWithName("enemy2_10x10_1");
				_frameElements[1] = fAtlasManager.GetElementWithName("enemy2_10x10_2");

			}

		#endregion


		#region Redraw/Update

			public override void Redraw(bool shouldforceDirty, bool shouldUpdateDepth)
			{
				if (_frameCount%10 == 0)
				{
					_frameIndex = (_frameIndex + 1) % numFrames;
					element = _frameElements[_frameIndex];
				}
				
				_frameCount++;
				base.Redraw(shouldforceDirty, shouldUpdateDepth);
			}

			public override void Update()
			{
				if(!isPaused)
				{

					
					if (boss)
					{

						// Grouped movement takes priority, and the trait branches run only while
						// it is off.
						if (groupedMovement)
						{
							if (groupedMovementTrait == 1)
							{
								EnemyMovementCalculation.GroupedMovementOne(this);
								
							}
							
							else if (groupedMovementTrait == 2) 
							{
								EnemyMovementCalculation.GroupedMovementThree(this);
							}
							
							
						}
					
						
						else if (movementTrait == 1)
						{
							EnemyMovementCalculation.BezierPathMovement(this);
						}
						else if (movementTrait == 2)
						{
							// The constructor sets trait 1, so this branch runs only if
							// movementTrait is reassigned later.
							EnemyMovementCalculation.PatternPositionTwo(this);
						}
					
					}

					if (canFire)
					{
						// The bounds shrink the screen by gameScreenOffset on each side. For
						// example, with a half width of 160 and an offset of 20, x must lie
						// between -140 and 140.
						if (fireRan == 1 && x > -Futile.screen.halfWidth + GMain.instance.gameScreenOffset  && x < Futile.screen.halfWidth - GMain.instance.gameScreenOffset)
						{

							// Each accepted shot rolls between the homing weapon and boss weapon
							// one.
							int randN = RXRandom.Range(1, 3);
							switch (randN)
							{
								case 1:
									CreateEnemyHomingWeapon();
									break;
								case 2:
									CreateEnemyBossWeaponOne();
									break;
								
							}
							
						}
								
						// The roll is redone after the check, so the new value decides firing on
						// the next unpaused frame.
						fireRan = GetFireRan(this);
					}
					

				}

			}


			public override IEnumerator Breakout()
			{
			
				yield return new WaitForSeconds(tillBreakoutTime);

				if (stopBreakoutCoroutines)
				{
					yield break;
				}
				
				ScaleSwell();
				// Flip only starts its tween chain and returns at once, so the wait below runs
				// while the rotation plays.
				Flip();
				
				yield return new WaitForSeconds(.5f);
	
				GetStartPointAndPath();
				
				GroupChange = false;
				
				MoveToFront();
				CleanUp();
				
			}
			
			
			public void Flip()
			{
				// The false flag makes each target an absolute rotation rather than an offset from
				// the current one.
				Tween t1 = new Tween( this,0.1f, new TweenConfig().floatProp("rotation", -35f, false));
				Tween t2 = new Tween( this,0.1f, new TweenConfig().floatProp("rotation", 35f, false));
				Tween t3 = new Tween( this,0.1f, new TweenConfig().floatProp("rotation", 0f, false));
				Tween t4 = new Tween( this,0.1f, new TweenConfig().floatProp("rotation", 180f, false));
				TweenChain tc = new TweenChain();

				// The tweens are chained so the four 0.1 second steps run one after another:
				// wobble to -35, then to 35, back to 0, then turn to 180. That takes 0.4 seconds
				// in all, which ends inside Breakout's 0.5 second wait.
				tc.append(t1).append(t2).append(t3).append(t4);
				
				// This drops the chain from the tween system once it finishes, so nothing has to
				// remove it by hand.
				tc.autoRemoveOnComplete = true;

				tc.play();
			}


		#endregion

	}
