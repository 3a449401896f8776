/*
 * Defines a weak enemy with a kill count of 1 that animates between two frames. Its score caps and
 * colour come from the shared GMain instance. The movement trait is picked at random for each
 * instance. Redraw swaps frames every ten redraws until eliminated is set.
 */
using System;
using UnityEngine;


	public class EnemyTwo : GSpriteEnemyGameObject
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

			public bool eliminated = false;

		#endregion


		#region Unity LifeCylcle 
			
			public EnemyTwo()
				:base( "enemy2_10x10_1" )
			{

				killCount = 1;

				maxScoreGroup = GMain.instance.maxEnemyTwoScoreGroup;
				maxScoreBreakout = GMain.instance.maxEnemyTwoScoreBreakout;
				maxScoreSpecial = GMain.instance.maxEnemyTwoScoreSpecial;


				speedX = 10.0f;
				speedY = 15.0f;

				color = GMain.instance.aqua;

				// The trait is random per instance, so two EnemyTwo objects in one wave can move
				// differently.
				movementTrait = RXRandom.Range(1, 6);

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
				// Setting eliminated stops the frame swap but not the counter, so the sprite holds
				// whatever frame it last showed.
				if (!eliminated && _frameCount%10 == 0)
				{
					_frameIndex = (_frameIndex + 1) % numFrames;
					element = _frameElements[_frameIndex];
				}
				
				_frameCount++;
				base.Redraw(shouldforceDirty, shouldUpdateDepth);
			}

		#endregion

	}
