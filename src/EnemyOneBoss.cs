/*
 * Defines a large boss enemy that cycles through a six-step sprite animation, moves and fires on
 * each unpaused frame, and runs a timed breakout sequence. The constructor sets fixed stats, score
 * caps from the shared GMain instance and the frame table. Redraw walks that table every ten
 * redraws. Update picks a movement routine only while the boss flag is set, and fires only while
 * the sprite is inside the playable width. Breakout is a coroutine that pauses, plays its flair
 * and then gives the enemy a new start point and path.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


	public class EnemyOneBoss : GSpriteEnemyGameObject
	{
		
		#region Variables/Interface

			//state
			private static int numFrames = 6;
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
			
			public EnemyOneBoss()
				:base( "enemy_10x10_1" )
			{

				scale = 14.0f;
				killCount = 100;

				maxScoreGroup = GMain.instance.maxEnemyOneScoreGroup;
				maxScoreBreakout = GMain.instance.maxEnemyOneScoreBreakout;
				maxScoreSpecial = GMain.instance.maxEnemyOneScoreSpecial;


				speedX = 10.0f;
				speedY = 15.0f;

				color = GMain.instance.green;

				movementTrait = 1;

				canFire = true;

				//animation stuff
				_frameElements = new FAtlasElement[numFrames];
				FAtlasManager fAtlasManager = Futile.atlasManager;
				// The frames run 1, 2, 3, 4, 3, 2, so the loop plays forward and then back without
				// showing either end frame twice.
				_frameElements[0] = fAtlasManager.GetElementWithName("enemy_10x10_1");
				_frameElements[1] = fAtlasManager.GetElementWithName("enemy_10x10_2");
				_frameElements[2] = fAtlasManager.GetElementWithName("enemy_10x10_3");
				_frameElements[3] = fAtlasManager.GetElementWithName("enemy_10x10_4");
				_frameElements[4] = fAtlasManager.GetElementWithName("enemy_10x10_3");
				_frameElements[5] = fAtlasManager.GetElementWithName("enemy_10x10_2");


			}

		#endregion


		#region Redraw/Update

			public override void Redraw(bool shouldforceDirty, bool shouldUpdateDepth)
			{
				// This also runs on the first redraw, since 0 % 10 is 0, so the second frame shows
				// at once. After six switches, which is sixty redraws, the index wraps back to 0.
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

						// Grouped movement wins over movementTrait, and grouped trait 2 maps to
						// GroupedMovementThree.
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
					
					}

					if (canFire)
					{
						// The sprite fires only when the previous roll came up 1 and x lies inside
						// the screen minus gameScreenOffset on each side.
						if (fireRan == 1 && x > -Futile.screen.halfWidth + GMain.instance.gameScreenOffset  && x < Futile.screen.halfWidth - GMain.instance.gameScreenOffset)
						{
							CreateEnemyBossWeaponOne();
							
						}
								
						// The roll is redone after the check, so this value decides firing on the
						// next Update.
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
			
				yield return new WaitForSeconds(.3f);
								
				GetStartPointAndPath();
				
				GroupChange = false;
				
				MoveToFront();
				CleanUp();
				
			}
		
		#endregion

	}
