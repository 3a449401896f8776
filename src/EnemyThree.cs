/*
 * Defines a basic enemy with a two-frame animation, a kill count of 2 and a movement trait picked
 * at random for each instance. The constructor takes the score caps and colour from the shared
 * GMain instance. Redraw toggles the sprite frame every ten redraws until eliminated is set. The
 * class does not override Update.
 */
using System;
using UnityEngine;


	public class EnemyThree : GSpriteEnemyGameObject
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
			
			public EnemyThree()
				:base( "enemy3_10x10_1" )
			{

				killCount = 2;

				maxScoreGroup = GMain.instance.maxEnemyThreeScoreGroup;
				maxScoreBreakout = GMain.instance.maxEnemyThreeScoreBreakout;
				maxScoreSpecial = GMain.instance.maxEnemyThreeScoreSpecial;


				speedX = 10.0f;
				speedY = 15.0f;

				color = GMain.instance.pinkTripper;

				// The trait is drawn per instance, so enemies in one wave can follow different
				// movement traits.
				movementTrait = RXRandom.Range(1, 6);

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
				// Once eliminated is true, the sprite freezes on its current frame while
				// _frameCount keeps counting.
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
