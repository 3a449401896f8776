/*
 * Moves a spinning bullet either straight down or diagonally down, by a direction fixed at
 * construction, and flickers its colour.
 */
using UnityEngine;


	public class EnemySpreadWeapon : GSpriteEnemyWeaponGameObject
	{
		
		//state
		private int _frameCount;

		public enum Direction {None, Left, Right, Center}
		public Direction direction;
      
		private float _scale = 10f;

		//speed
		public float _speedY = 4f + GMain.instance.level * .25f;

		public EnemySpreadWeapon(Direction dir)
			:base( "bullet_3x3" )
		{
			scale = _scale;
			color = Color.white;

			direction = dir;
		}

		public override void Update()
		{
			switch (direction)
			{
				case Direction.Center:
					y -= _speedY;
					break;
				case Direction.Left:
					y -= _speedY;
					x -= _speedY / 2f;
					break;
				case Direction.Right:
					y -= _speedY;
					x += _speedY / 2f;
					break;
			
			}

			rotation += _speedY * 2.0f;
			

			if (_frameCount%10 == 0)
			{
				color = Color.cyan;
			}

			// Every multiple of 20 is also a multiple of 10, so white wins on those frames and
			// cyan shows on frames 10, 30, 50 and so on.
			if (_frameCount%20 == 0)
			{
				color = Color.white;
			}

			_frameCount++;
		}

	}
