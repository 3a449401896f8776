/*
 * Defines a boss enemy that animates between two frames and moves by grouped or trait-based
 * routines while its boss flag is set. On each shot it fires one of three weapons picked at
 * random. Update redoes the fire roll on each unpaused frame. Breakout waits, tilts and swells the
 * sprite, then after half a second gives it a new start point and path. The constructor sets
 * speed, colour, a kill count of 250 and trait 3, but no score caps.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


	public class EnemyThreeBoss : GSpriteEnemyGameObject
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
		
			public EnemyThreeBoss()
				:base( "enemy3_10x10_1" )
			{

				scale = 14.0f;
				killCount = 250;

				speedX = 13.0f;
				speedY = 18.0f;

				color = GMain.instance.pinkTripper;

				// Trait 3 takes the same Bezier path routine as trait 1 in Update.
				movementTrait = 3;

				canFire = true;

				//animation stuff
				_frameElements = new FAtlasElement[numFrames];
				FAtlasManager fAtlasManager = Futile.atlasManager;
				_frameElements[0] = fAtlasManager.GetElementWithName("enemy3_10x10_1");
				_frameElements[1] = fAtlasManager.GetElementWithName("enemy3_10x10_2");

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

						// Grouped movement is checked first, and the traits apply only while it is
						// off.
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
							EnemyMovementCalculation.PatternPositionTwo(this);
						} 
						else if (movementTrait == 3) 
						{
							EnemyMovementCalculation.BezierPathMovement(this);
						}
					
					}

					if (canFire)
					{
						// This is the same bounds test as the other bosses use: x must stay inside
						// the screen minus gameScreenOffset on each side.
						if (fireRan == 1 && x > -Futile.screen.halfWidth + GMain.instance.gameScreenOffset  && x < Futile.screen.halfWidth - GMain.instance.gameScreenOffset)
						{

							// Each shot that passes the checks rolls again to choose the homing
							// weapon, boss weapon one or the spread weapon, so the pattern changes
							// from shot to shot.
							int randN = RXRandom.Range(1, 4);
							switch (randN)
							{
								case 1:
									CreateEnemyHomingWeapon();
									break;
								case 2:
									CreateEnemyBossWeaponOne();
									break;
								case 3:
									CreateEnemySpreadWeapon();
									break;
							} //end switch
							
						}
								
						// The roll is redone after use, so it decides whether the next unpaused
						// frame fires.
						fireRan = GetFireRan(this);
					}
					

				}

			}

		#endregion


		#region Flair, flips
		
			public override IEnumerator Breakout()
			{
			
				yield return new WaitForSeconds(tillBreakoutTime);

				if (stopBreakoutCoroutines)
				{
					yield break;
				}
			
				Tilt();
				ScaleSwell();
				
				// The pause is half a second here, against 0.3 seconds in EnemyOneBoss, before the
				// new path is set.
				yield return new WaitForSeconds(.5f);
	
				GetStartPointAndPath();
				
				GroupChange = false;
				
				MoveToFront();
				CleanUp();
				
			}
		

		#endregion

	}
