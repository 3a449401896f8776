/*
 * Static helpers that move enemies along cubic Bezier paths or in formation. The BezierPath* setup
 * methods write start, control and end points into the enemy's segment fields, and
 * BezierPathMovement or BezierPathMovementCircular then advance enemy.time on each call and place
 * the enemy through GetPoint. The grouped-movement code works in pairs: GroupedMovementOne, Two
 * and Three test one enemy against the screen limits and set the shared direction strings on
 * GMain.instance, and the matching MoveGroupedMovement* method moves an enemy in that direction.
 * Pattern Three also uses a short coroutine that toggles enemyVerticalMovement, so the group steps
 * vertically for 0.2 seconds at each side wall.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyMovementCalculation
{
	 
	/// <summary>
	/// Started when a formation reaches a side wall. After 0.2 seconds it clears the shared
	/// vertical flag, which ends the vertical step and lets horizontal movement resume.
	/// </summary>
	static IEnumerator PatternShift ()
	{
		yield return new WaitForSeconds (0.2f);
		
		GMain.instance.enemyVerticalMovement = false;
	}

	/// <summary>
	/// Evaluates a cubic Bezier curve in polynomial form, where c, b and a are the coefficients of
	/// t, t² and t³. At t=0 the result is p0, and at t=1 it is p0+c+b+a, which equals p3.
	/// One-dimensional example: with p0=p1=p2=0, p3=8 and t=0.5, c=b=0 and a=8, so the result is
	/// 8·0.125=1. The callers increment time before they check it, so t can end slightly above 1,
	/// and that extrapolates just past p3.
	/// </summary>
	public static Vector2 GetPoint (float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
		float cx = 3 * (p1.x - p0.x);
		float cy = 3 * (p1.y - p0.y);
		float bx = 3 * (p2.x - p1.x) - cx;
		float by = 3 * (p2.y - p1.y) - cy;
		float ax = p3.x - p0.x - cx - bx;
		float ay = p3.y - p0.y - cy - by;
		float Cube = t * t * t;
		float Square = t * t;

		float resultX = (ax * Cube) + (bx * Square) + (cx * t) + p0.x;
		float resultY = (ay * Cube) + (by * Square) + (cy * t) + p0.y;

		return new Vector2 (resultX, resultY);
	}

	/// <summary>
	/// Builds a closed loop of three segments relative to the enemy's current position. The path
	/// goes right and down, then down to 50 units above the screen bottom, then back through the
	/// left to the start. Each segment starts where the previous one ends, and endPointS3 is
	/// startPointS1, so BezierPathMovementCircular can repeat the loop without a jump.
	/// </summary>
	public static void BezierPathOneCircular (GSpriteEnemyGameObject enemy)
	{
		Vector2 start1 = new Vector2 (enemy.x, enemy.y);
		Vector2 control1 = new Vector2 (enemy.x + 300, enemy.y + 50);
		Vector2 control2 = new Vector2 (enemy.x + 150, enemy.y - 150);
		Vector2 end1 = new Vector2 (enemy.x + 250, enemy.y - 150);
				
		Vector2 control3 = new Vector2(enemy.x + 150, enemy.y - 400);
		Vector2 control4 = new Vector2(enemy.x + 50, enemy.y - 100);
		Vector2 end2 = new Vector2(enemy.x, - Futile.screen.halfHeight + 50);
		
		Vector2 control5 = new Vector2(enemy.x - 200, enemy.y - 450);
		Vector2 control6 = new Vector2(enemy.x - 300, enemy.y - 50);

		enemy.startPointS1 = start1;
		enemy.controlPoint1S1 = control1;
		enemy.controlPoint2S1 = control2;
		enemy.endPointS1 = end1;

		enemy.startPointS2 = enemy.endPointS1;
		enemy.controlPoint1S2 = control3;
		enemy.controlPoint2S2 = control4;
		enemy.endPointS2 = end2;

		enemy.startPointS3 = enemy.endPointS2;
		enemy.controlPoint1S3 = control5;
		enemy.controlPoint2S3 = control6;
		enemy.endPointS3 = enemy.startPointS1;
	}

	/// <summary>
	/// Uses the same three-segment closed layout as BezierPathOneCircular. Here the first segment's
	/// control points stay at the start height before the curve bends down 150 units.
	/// </summary>
	public static void BezierPathTwoCircular (GSpriteEnemyGameObject enemy)
	{
		Vector2 start1 = new Vector2 (enemy.x, enemy.y);
		Vector2 control1 = new Vector2 (enemy.x + 150, enemy.y);
		Vector2 control2 = new Vector2(enemy.x + 250, enemy.y);
		Vector2 end1 = new Vector2(enemy.x + 250, enemy.y - 150);
		Vector2 control3 = new Vector2(enemy.x + 250, enemy.y - 300);
		Vector2 control4 = new Vector2(enemy.x + 150, enemy.y - 200);
		Vector2 end2 = new Vector2(enemy.x, - Futile.screen.halfHeight + 50);
		
		Vector2 control5 = new Vector2 (enemy.x - 150, enemy.y - 200);
		Vector2 control6 = new Vector2 (enemy.x - 150, enemy.y);

		enemy.startPointS1 = start1;
		enemy.controlPoint1S1 = control1;
		enemy.controlPoint2S1 = control2;
		enemy.endPointS1 = end1;
		
		enemy.startPointS2 = enemy.endPointS1;
		enemy.controlPoint1S2 = control3;
		enemy.controlPoint2S2 = control4;
		enemy.endPointS2 = end2;
		
		enemy.startPointS3 = enemy.endPointS2;
		enemy.controlPoint1S3 = control5;
		enemy.controlPoint2S3 = control6;
		enemy.endPointS3 = enemy.startPointS1;
	}

	/// <summary>
	/// Single-segment dive. The control points lie 100 to 1000 units below the enemy and to either
	/// side, and the path ends at the player's current x, twice the enemy's height below the screen
	/// bottom, so the enemy leaves the screen. Only the S1 fields are set, which is what
	/// BezierPathMovement reads.
	/// </summary>
	public static void BezierPathRandom (GSpriteEnemyGameObject enemy)
	{
		enemy.startPointS1 = new Vector2 (enemy.x, enemy.y);
		enemy.controlPoint1S1 = new Vector2 (enemy.x - RXRandom.Range (100, 1000), enemy.y - RXRandom.Range (100, 1000));
		enemy.controlPoint2S1 = new Vector2 (enemy.x + RXRandom.Range (100, 1000), enemy.y - RXRandom.Range (100, 1000));
		enemy.endPointS1 = new Vector2 (GMain.instance.playerX, - Futile.screen.halfHeight - (enemy.height * 2));
	}

	public static void BezierPathOne (GSpriteEnemyGameObject enemy)
	{
		// For "right", the first control point is pulled up and to the left, the second sits at
		// the left side near the bottom, and the end is one enemy width past the right side. Any
		// other value mirrors this layout.
		if (enemy.breakoutDirection == "right") 
		{
			enemy.startPointS1 = new Vector2 (enemy.x, enemy.y);
			enemy.controlPoint1S1 = new Vector2 (enemy.x - RXRandom.Range (0, 500), enemy.y + RXRandom.Range (0, 500));
			enemy.controlPoint2S1 = new Vector2 (GMain.instance.leftSide, GMain.instance.bottom + RXRandom.Range (0, 150));
			enemy.endPointS1 = new Vector2 (GMain.instance.rightSide + enemy.width, GMain.instance.bottom + RXRandom.Range (0, 150));
		} 
		else 
		{
			enemy.startPointS1 = new Vector2 (enemy.x, enemy.y);
			enemy.controlPoint1S1 = new Vector2 (enemy.x + RXRandom.Range (0, 500), enemy.y + RXRandom.Range (0, 500));
			enemy.controlPoint2S1 = new Vector2 (GMain.instance.rightSide, GMain.instance.bottom + RXRandom.Range (0, 150));
			enemy.endPointS1 = new Vector2 (GMain.instance.leftSide - enemy.width, GMain.instance.bottom + RXRandom.Range (0, 150));
		}
	}

	/// <summary>
	/// Fixed sweep from the top-left corner to the bottom-right corner. The control points sit on
	/// the horizontal centre line at opposite edges, and the enemy's own position is ignored.
	/// </summary>
	public static void BezierPathSpecialOne (GSpriteEnemyGameObject enemy)
	{
		enemy.startPointS1 = new Vector2 (- Futile.screen.halfWidth, Futile.screen.halfHeight);
		enemy.controlPoint1S1 = new Vector2 (Futile.screen.halfWidth, 0);
		enemy.controlPoint2S1 = new Vector2 (- Futile.screen.halfWidth, 0);
		enemy.endPointS1 = new Vector2 (Futile.screen.halfWidth, - Futile.screen.halfHeight);
	}

	/// <summary>
	/// Advances a one-segment path on each call, with a step that grows with the level and depends
	/// on the enemy type. For example, at level 5 an EnemyThree gets an offset of 0.0003, so time
	/// moves 0.0053 per call while it is at most 0.025 and 0.0033 per call after that. A boss adds
	/// 0.00005. Once time passes 1 the enemy is no longer moved and stays at its last point.
	/// </summary>
	public static void BezierPathMovement (GSpriteEnemyGameObject enemy)
	{
		float timeOffset = 0.0001f;
		
		if (enemy is EnemyOne || enemy is EnemyTwo)
		{
			timeOffset = GMain.instance.level * 0.00004f;
		}
		else if (enemy is EnemyThree || enemy is EnemyFour)
		{
			timeOffset = GMain.instance.level * 0.00006f;
		}
		else
		{
			timeOffset = GMain.instance.level * 0.00007f;
		}
		
		if (enemy.boss) {
			timeOffset += 0.00005f;
		}
		
		enemy.breakoutOfGroup = false;
		
		if (enemy.time <= 1) 
		{
			// At level 0, from time 0, the larger step applies for roughly the first five calls.
			if (enemy.time <= 0.025) {
				enemy.time += 0.005f + timeOffset;
			} else {
				enemy.time += 0.003f + timeOffset;
			}
			
			enemy.q1 = GetPoint (enemy.time, enemy.startPointS1, enemy.controlPoint1S1, enemy.controlPoint2S1, enemy.endPointS1);
			// Draws each step in red for 5 seconds in the editor. q0 then takes the new point, so
			// the next segment of the trail connects to this one.
			Debug.DrawLine(enemy.q0, enemy.q1, Color.red, 5);
			enemy.SetPosition(enemy.q1.x, enemy.q1.y);
			enemy.q0 = enemy.q1;
		}
	}
	
	
	/// <summary>
	/// Walks the loop set up by BezierPath*Circular, adding 0.01 per call, which is about 100 calls
	/// per segment. When a segment reaches time 1, the method switches segment and resets time, and
	/// the next segment's block then runs in the same call. Segment 3 wraps back to 1. The position
	/// is Lerp(q0, q1, smoothDeltaTime), and q0 is the previous curve point, so at small deltas the
	/// enemy lands just past that previous point rather than on q1.
	/// </summary>
	public static void BezierPathMovementCircular (GSpriteEnemyGameObject enemy)
	{
		enemy.breakoutOfGroup = false;
		
		if (enemy.time <= 1 && enemy.segment == 1)
		{
			enemy.time += 0.01f;
			enemy.q1 = GetPoint (enemy.time, enemy.startPointS1, enemy.controlPoint1S1, enemy.controlPoint2S1, enemy.endPointS1);
			enemy.SetPosition(Vector2.Lerp(enemy.q0, enemy.q1, Time.smoothDeltaTime));
			enemy.q0 = enemy.q1;
			
			if (enemy.time >= 1) 
			{
				enemy.segment = 2;
				enemy.time = 0;
			}
		}
			
		if (enemy.time <= 1 && enemy.segment == 2) 
		{
			enemy.time += 0.01f;
			enemy.q1 = GetPoint (enemy.time, enemy.startPointS2, enemy.controlPoint1S2, enemy.controlPoint2S2, enemy.endPointS2);
			enemy.SetPosition(Vector2.Lerp(enemy.q0, enemy.q1, Time.smoothDeltaTime));
			enemy.q0 = enemy.q1;

			if (enemy.time >= 1) 
			{
				enemy.segment = 3;
				enemy.time = 0;
			}
		}
			
		if (enemy.time <= 1 && enemy.segment == 3) 
		{
			enemy.time += 0.01f;
			enemy.q1 = GetPoint (enemy.time, enemy.startPointS3, enemy.controlPoint1S3, enemy.controlPoint2S3, enemy.endPointS3);
			enemy.SetPosition(Vector2.Lerp(enemy.q0, enemy.q1, Time.smoothDeltaTime));
			enemy.q0 = enemy.q1;
			
			if (enemy.time >= 1) 
			{
				enemy.segment = 1;
				enemy.time = 0;
			}

		}
	}

	

	/// <summary>
	/// Flips the shared vertical direction when this enemy passes a limit. The top limit is half
	/// its height below the top edge, and the bottom limit is 100 units plus half its height above
	/// the bottom. Between the limits the direction is left unchanged. Because the direction lives
	/// on GMain.instance, one enemy crossing a limit turns every enemy that reads it.
	/// </summary>
	public static void GroupedMovementTwo (GSpriteEnemyGameObject enemy)
	{
		if (enemy.y > Futile.screen.halfHeight - (enemy.height/2) )
		{
			GMain.instance.enemyVerticalDirection = "down";	
		}
		else if (enemy.y < - Futile.screen.halfHeight + 100 + (enemy.height/2) )
		{
			GMain.instance.enemyVerticalDirection = "up";	
		}
	}

	/// <summary>
	/// The step is groupSpeedY · smoothDeltaTime · groupSpeedX. For example, with speeds X=3 and
	/// Y=2 and a delta of 0.016, the step is 0.096 units. An enemy in formation moves and records
	/// its position as its slot. An enemy with groupedMovement false keeps its x and y and only
	/// shifts its stored slot, so the slot keeps tracking the formation.
	/// </summary>
	public static void MoveGroupedMovementTwo (GSpriteEnemyGameObject enemy)
	{
		float time = Time.smoothDeltaTime * enemy.groupSpeedX;
				
		if (GMain.instance.enemyVerticalDirection == "down")
		{
			if (enemy.groupedMovement)
			{
				enemy.y -= enemy.groupSpeedY*time;

				enemy.oldGroupPositionHolderX = enemy.x;
				enemy.oldGroupPositionHolderY = enemy.y;
			}
			else
			{
				enemy.oldGroupPositionHolderY -= enemy.groupSpeedY*time;
			}			
			
		}
		
		if (GMain.instance.enemyVerticalDirection == "up")
		{
			if (enemy.groupedMovement)
			{
				enemy.y += enemy.groupSpeedY*time;

				enemy.oldGroupPositionHolderX = enemy.x;
				enemy.oldGroupPositionHolderY = enemy.y;
			}
			else
			{
				enemy.oldGroupPositionHolderY += enemy.groupSpeedY*time;
			}			
		}
	}

	/// <summary>
	/// Horizontal counterpart of GroupedMovementTwo. The limits are inset by gameScreenOffset plus
	/// half the enemy's width on each side.
	/// </summary>
	public static void GroupedMovementOne (GSpriteEnemyGameObject enemy)
	{
		if (enemy.x > Futile.screen.halfWidth - GMain.instance.gameScreenOffset - (enemy.width/2) )
		{
			GMain.instance.enemyHorizontalDirection = "left";	
		}
		else if (enemy.x < -Futile.screen.halfWidth + GMain.instance.gameScreenOffset + (enemy.width/2) )
		{
			GMain.instance.enemyHorizontalDirection = "right";	
		}
	}

	/// <summary>
	/// The time factor already contains groupSpeedX and is multiplied by it again, so the step
	/// scales with its square. For example, with groupSpeedX 4 and a delta of 0.02, the step is
	/// 4·0.08 = 0.32 units.
	/// </summary>
	public static void MoveGroupedMovementOne (GSpriteEnemyGameObject enemy)
	{
		float time = Time.smoothDeltaTime * enemy.groupSpeedX;
				
		if (GMain.instance.enemyHorizontalDirection == "left")
		{
			if (enemy.groupedMovement)
			{
				enemy.x -= enemy.groupSpeedX*time;

				enemy.oldGroupPositionHolderX = enemy.x;
				enemy.oldGroupPositionHolderY = enemy.y;
			}
			else
			{
				enemy.oldGroupPositionHolderX -= enemy.groupSpeedX*time;
			}			
			
		}
		
		if (GMain.instance.enemyHorizontalDirection == "right")
		{
			if (enemy.groupedMovement)
			{
				enemy.x += enemy.groupSpeedX*time;

				enemy.oldGroupPositionHolderX = enemy.x;
				enemy.oldGroupPositionHolderY = enemy.y;
			}
			else
			{
				enemy.oldGroupPositionHolderX += enemy.groupSpeedX*time;
			}			
		}

	}

	/// <summary>
	/// By operator precedence the level term is added after the multiplication, and then both parts
	/// are scaled by speedY. For example, with speedY 2, a delta of 0.02 and level 10, time is 0.04
	/// + 0.15 = 0.19 and the step is 0.38.
	/// </summary>
	public static void PatternPositionTwo (GSpriteEnemyGameObject enemy)
	{
		float time = Time.smoothDeltaTime * enemy.speedY+ (GMain.instance.level*0.015f) ;
		
		enemy.y -= enemy.speedY*time;
	}

	/// <summary>
	/// At a side wall, the method reverses direction and starts the vertical step only if no step
	/// is running and the direction is not already the new one. An enemy that is still past the
	/// wall on later calls therefore cannot trigger the step again. Non-boss enemies turn up at
	/// three heights above the bottom, bosses at one height, and both turn down one height below
	/// the top.
	/// </summary>
	public static void GroupedMovementThree (GSpriteEnemyGameObject enemy)
	{
		if (enemy.x > Futile.screen.halfWidth - GMain.instance.gameScreenOffset - (enemy.width/2) )
		{
			if (!GMain.instance.enemyVerticalMovement && GMain.instance.enemyHorizontalDirection != "left")
			{
				GMain.instance.enemyHorizontalDirection = "left";	
				GMain.instance.enemyVerticalMovement = true;
				GMain.instance.StartCoroutine(PatternShift());
			}
		}
		else if (enemy.x < -Futile.screen.halfWidth + GMain.instance.gameScreenOffset + (enemy.width/2) )
		{
			if (!GMain.instance.enemyVerticalMovement && GMain.instance.enemyHorizontalDirection != "right")
			{
				GMain.instance.enemyHorizontalDirection = "right";	
				GMain.instance.enemyVerticalMovement = true;
				GMain.instance.StartCoroutine(PatternShift());
			}

		}

		if (!enemy.boss) 
		{
			if (enemy.y < - Futile.screen.halfHeight + (enemy.height * 3) )
			{
				GMain.instance.enemyVerticalDirection = "up";	
			}
			else if (enemy.y > Futile.screen.halfHeight - (enemy.height) )
			{
				GMain.instance.enemyVerticalDirection = "down";	
			}
		} 
		else 
		{
			if (enemy.y < - Futile.screen.halfHeight + (enemy.height) )
			{
				GMain.instance.enemyVerticalDirection = "up";	
			}
			else if (enemy.y > Futile.screen.halfHeight - (enemy.height) )
			{
				GMain.instance.enemyVerticalDirection = "down";	
			}
		}

	}

	/// <summary>
	/// While enemyVerticalMovement is set the enemy moves only in y, and otherwise only in x. Each
	/// axis uses its own speed twice, once in timeX or timeY and once in the multiplication.
	/// </summary>
	public static void MoveGroupedMovementThree (GSpriteEnemyGameObject enemy)
	{
		float timeX = Time.smoothDeltaTime * enemy.groupSpeedX;
		float timeY = Time.smoothDeltaTime * enemy.groupSpeedY;

		
		if (GMain.instance.enemyVerticalMovement && GMain.instance.enemyVerticalDirection == "down")
		{
			if (enemy.groupedMovement)
			{
				enemy.y -= enemy.groupSpeedY*timeY;
				
				enemy.oldGroupPositionHolderY = enemy.y;
			}
			else
			{
				enemy.oldGroupPositionHolderY -= enemy.groupSpeedY*timeY;
			}			
			
		}
		else if (GMain.instance.enemyVerticalMovement && GMain.instance.enemyVerticalDirection == "up")
		{
			if (enemy.groupedMovement)
			{
				enemy.y += enemy.groupSpeedY*timeY;
				
				enemy.oldGroupPositionHolderY = enemy.y;
			}
			else
			{
				enemy.oldGroupPositionHolderY += enemy.groupSpeedY*timeY;
			}			
		}

		if (GMain.instance.enemyHorizontalDirection == "left" && !GMain.instance.enemyVerticalMovement)
		{
			if (enemy.groupedMovement)
			{
				enemy.x -= enemy.groupSpeedX*timeX;

				enemy.oldGroupPositionHolderX = enemy.x;
				enemy.oldGroupPositionHolderY = enemy.y;
			}
			else
			{
				enemy.oldGroupPositionHolderX -= enemy.groupSpeedX*timeX;
			}			
			
		}
		else if (GMain.instance.enemyHorizontalDirection == "right" && !GMain.instance.enemyVerticalMovement)
		{
			if (enemy.groupedMovement)
			{
				enemy.x += enemy.groupSpeedX*timeX;

				enemy.oldGroupPositionHolderX = enemy.x;
				enemy.oldGroupPositionHolderY = enemy.y;
			}
			else
			{
				enemy.oldGroupPositionHolderX += enemy.groupSpeedX*timeX;
			}			
		}
	}

	/// <summary>
	/// Moves one enemy through the same stepped pattern, using its own speedY on both axes, and
	/// runs its own wall checks. During the vertical step it only moves for "down"; an "up"
	/// direction leaves it still.
	/// </summary>
	public static void PatternPositionThree (GSpriteEnemyGameObject enemy)
	{

		float timeY = Time.smoothDeltaTime * enemy.groupSpeedY;
		float timeX = Time.smoothDeltaTime * enemy.groupSpeedX;
		
		if (GMain.instance.enemyVerticalMovement && GMain.instance.enemyVerticalDirection == "down")
		{
			enemy.y -= enemy.speedY*timeY;
		}

		if (!GMain.instance.enemyVerticalMovement && GMain.instance.enemyHorizontalDirection == "left")
		{
			enemy.x -= enemy.speedY*timeX;
		}
		else if (!GMain.instance.enemyVerticalMovement && GMain.instance.enemyHorizontalDirection == "right")
		{
			enemy.x += enemy.speedY*timeX;
		}

		// This check runs after the move. The !enemyVerticalMovement guard stops repeated calls
		// during the 0.2-second window from starting more coroutines.
		if (enemy.x > Futile.screen.halfWidth - GMain.instance.gameScreenOffset - (enemy.width/2) )
		{
			if (GMain.instance.enemyHorizontalDirection != "left")
			{
				GMain.instance.enemyHorizontalDirection = "left";	
			}

			if (!GMain.instance.enemyVerticalMovement)
			{
				GMain.instance.enemyVerticalMovement = true;
				GMain.instance.StartCoroutine(PatternShift());
			}
		}

		if (enemy.x < -Futile.screen.halfWidth + GMain.instance.gameScreenOffset + (enemy.width/2) )
		{
			if (GMain.instance.enemyHorizontalDirection != "right")
			{
				GMain.instance.enemyHorizontalDirection = "right";	
			}

			if (!GMain.instance.enemyVerticalMovement)
			{
				GMain.instance.enemyVerticalMovement = true;
				GMain.instance.StartCoroutine(PatternShift());
			}
		}
	}

}
