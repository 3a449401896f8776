/*
 * Base sprite for enemies that move first in formation and then break out, one at a time, along
 * curved paths. The constructor sets speeds and the group pattern from the level. Setting
 * ActiveChange decides whether and when the enemy breaks out, and starts Breakout on
 * GMain.instance. Breakout builds a path and switches the enemy to free movement. Update and Move
 * pass each frame's motion to EnemyMovementCalculation, fire shots and send off-screen enemies
 * back through ReturnEnemyToGroup. Its fade-in tween ends in HandleEnemyBackInGroup, which starts
 * CheckInViewPort, and that sets ActiveChange again once the enemy is on screen, closing the loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GSpriteEnemyGameObject : FSprite
{
    public GSpriteEnemyGameObject(string elementName)
        : base(Futile.atlasManager.GetElementWithName(elementName))
    {
        // Dividing by the float literal 15F keeps the fraction: level 7 gives about 0.467 and
        // level 30 gives exactly 2.
        float levelSteepness = GMain.instance.level / 15F; // THIS NUMBER NEED TO STAY AT LEAST ONE, LOWER NUMBERS MEAN HARDER START, HIGHER NUMBERS MEAN EASIER START

        // time 0 and segment 1 are the path start values; RestartSpecialMovement and
        // ReturnEnemyToGroup put back exactly these.
        time = 0;
        segment = 1;

        // KILL HITS ARE NOT NEEDED VALUES ARE DETAULT ANYWAY
        killHits = 0;
        hitID = 0;
        isIcon = false;
        active = false;
        isPaused = false;

        // 2.8 is the resting scale; HandleEnemyBackInGroup snaps regular enemies back to this same
        // value, so the two numbers must change together.
        scale = 2.8F;

        // Both group speeds grow linearly with level from a base of 10, so level 30 gives 12.
        groupSpeedX = 10 + levelSteepness;
        groupSpeedY = 10 + levelSteepness;

        // The case is picked by level + 1. Odd values give 1, values ending in 2 or 6 give 2, and
        // values ending in 4 or 8 give 3. Multiples of 10 and anything outside 1 to 49 fall to
        // default and leave groupedMovementTrait untouched. Example: level 5 checks case 6 and
        // gets 2, level 13 checks case 14 and gets 3, and level 9 checks case 10 and falls to
        // default.
        switch (GMain.instance.level + 1)
        {
            case 1:
            case 3:
            case 5:
            case 7:
            case 9:
            case 11:
            case 13:
            case 15:
            case 17:
            case 19:
            case 21:
            case 23:
            case 25:
            case 27:
            case 29:
            case 31:
            case 33:
            case 35:
            case 37:
            case 39:
            case 41:
            case 43:
            case 45:
            case 47:
            case 49:
                groupedMovementTrait = 1;
                break;

            case 2:
            case 12:
            case 22:
            case 32:
            case 42:
                groupedMovementTrait = 2;
                break;

            case 4:
            case 14:
            case 24:
            case 34:
            case 44:
                groupedMovementTrait = 3;
                break;

            case 6:
            case 16:
            case 26:
            case 36:
            case 46:
                groupedMovementTrait = 2;
                break;

            case 8:
            case 18:
            case 28:
            case 38:
            case 48:
                groupedMovementTrait = 3;
                break;

            default:
                break;
        }
    }

    public virtual bool removeFromList { get; set; }

    public virtual bool active { get; set;
    }

    public virtual bool isPaused { get; set;
    }

    public virtual bool isIcon { get; set;
    }

    public virtual bool special { get; set;
    }

    public virtual bool groupedMovement { get; set;
    }

    public virtual int killHits { get; set;
    }

    public virtual int killCount { get; set;
    }

    public virtual int hitID { get; set;
    }

    public virtual int maxScoreGroup { get; set;
    }

    public virtual int maxScoreBreakout { get; set;
    }

    public virtual int maxScoreSpecial { get; set;
    }

    /// <summary>
    /// Free-movement pattern rolled by ResetMovementTrait; Update acts on values 1 to 5 and
    /// GetStartPointAndPath on 1 to 6.
    /// </summary>
    public virtual int movementTrait { get; set;
    }

    /// <summary>
    /// Set only in the constructor; picks which group routine Update and Move run, 1, 2 or 3.
    /// </summary>
    public virtual int groupedMovementTrait { get; set;
    }

    public virtual bool breakoutOfGroup { get; set;
    }

    /// <summary>
    /// Read by CheckInViewPort after each poll and cleared by ReturnEnemyToGroup.
    /// </summary>
    public virtual bool stopCoroutines { get; set;
    }

    /// <summary>
    /// Set by CleanUp when a breakout finishes and cleared by ReturnEnemyToGroup; while it is true,
    /// any Breakout that wakes up exits without moving the enemy.
    /// </summary>
    public virtual bool stopBreakoutCoroutines { get; set;
    }

    public virtual bool canFire { get; set;
    }

    public virtual bool boss { get; set;
    }

    public virtual int canFireChance { get; set;
    }

    /// <summary>
    /// Last roll from GetFireRan; Update fires only when it equals 1, so the roll's bound sets the
    /// firing odds for each frame.
    /// </summary>
    public virtual int fireRan { get; set;
    }

    public virtual float speedX { get; set;
    }

    public virtual float speedY { get; set;
    }

    public virtual float groupSpeedX { get; set;
    }

    public virtual float groupSpeedY { get; set;
    }

    public virtual Vector2 startPointS1 { get; set;
    }

    public virtual Vector2 controlPoint1S1 { get; set;
    }

    public virtual Vector2 controlPoint2S1 { get; set;
    }

    public virtual Vector2 endPointS1 { get; set;
    }

    public virtual Vector2 startPointS2 { get; set;
    }

    public virtual Vector2 controlPoint1S2 { get; set;
    }

    public virtual Vector2 controlPoint2S2 { get; set;
    }

    public virtual Vector2 endPointS2 { get; set;
    }

    public virtual Vector2 startPointS3 { get; set;
    }

    public virtual Vector2 controlPoint1S3 { get; set;
    }

    public virtual Vector2 controlPoint2S3 { get; set;
    }

    public virtual Vector2 endPointS3 { get; set;
    }

    /// <summary>
    /// Progress along the S1 to S3 control points, reset to 0 whenever the path restarts.
    /// </summary>
    public virtual float time { get; set;
    }

    public virtual float tillBreakoutTime { get; set;
    }

    public virtual int segment { get; set;
    }

    /// <summary>
    /// Set by GetStartPointAndPath to the first segment's point at the current time.
    /// </summary>
    public virtual Vector2 q0 { get; set;
    }

    public virtual Vector2 q1 { get; set;
    }

    /// <summary>
    /// Saved slot position that ReturnEnemyToGroup snaps the enemy back to.
    /// </summary>
    public virtual float oldGroupPositionHolderX { get; set;
    }

    public virtual float oldGroupPositionHolderY { get; set;
    }

    /// <summary>
    /// "left" when the breakout starts at x &lt;= 0 and "right" otherwise; it is written before the
    /// path is built.
    /// </summary>
    public virtual string breakoutDirection { get; set;
    }

    // Used for grouped movement and bosses
    public virtual int groupIndex { get; set;
    }

    public virtual int groupColumn { get; set;
    }

    public virtual int groupRow { get; set;
    }
        
    /// <summary>
    /// Setting this does more than write active: for regular enemies and bosses it also schedules a
    /// breakout, and special enemies only get active written. Coroutines run on GMain.instance.
    /// </summary>
    public bool ActiveChange
    {

        get
        {
            return active;
        }
        set
        {
            active = value;

            if (!special)
            {
                if (!boss)
                {
                    // Only these slots are forced to break out. Other slots keep whatever
                    // breakoutOfGroup already holds, and ReturnEnemyToGroup leaves it true.
                    switch (groupIndex)
                    {
                        case 32: // MIDDLE ENEMY
                        case 33: // MIDDLE ENEMY
                        case 43: // MIDDLE ENEMY
                        case 44: // MIDDLE ENEMY
                        case 54: // MIDDLE ENEMY
                        case 55: // MIDDLE ENEMY
                        case 22:
                        case 65: // LAST ENEMY OF TABLE
                            breakoutOfGroup = true;
                            break;
                        default:
                            break;
                    }

                    if (this is EnemyOne)
                    {
                        // The delay is the row plus a random spread, so lower rows leave sooner;
                        // for EnemyOne in row 2 it lies between 3 and 6 seconds. If none of the
                        // five type checks matches, the previous delay stays.
                        tillBreakoutTime = groupRow + RXRandom.Range(1.0F, 4.0F);
                    }
                    if (this is EnemyTwo)
                    {
                        tillBreakoutTime = groupRow + RXRandom.Range(1.0F, 3.0F);
                    }
                    if (this is EnemyThree)
                    {
                        tillBreakoutTime = groupRow + RXRandom.Range(1.0F, 3.0F);
                    }
                    if (this is EnemyFour)
                    {
                        tillBreakoutTime = groupRow + RXRandom.Range(1.0F, 2.0F);
                    }
                    if (this is EnemyFive)
                    {
                        tillBreakoutTime = groupRow + RXRandom.Range(1.0F, 2.0F);
                    }

                    // Setting false never starts a coroutine; setting true again while active
                    // starts another one.
                    if (breakoutOfGroup && active)
                    {
                        GMain.instance.StartCoroutine(Breakout());

                    }
                }
                else
                {
                    // Bosses always break out, after a longer wait of their row plus 4 to 10
                    // seconds.
                    breakoutOfGroup = true;
                    tillBreakoutTime = groupRow + RXRandom.Range(4.0F, 10.0F);
                    if (breakoutOfGroup && active)
                    {
                        GMain.instance.StartCoroutine(Breakout());

                    }
                }
            }
        }
    }

    /// <summary>
    /// Wobbles the sprite to -35 degrees, then to 35, then back to 0, in steps of 0.1 s each, about
    /// 0.3 s in all; the chain removes itself when done.
    /// </summary>
    public void Tilt()
    {
        var tween1 = new Tween(this, 0.1f, new TweenConfig().floatProp("rotation", -35));
        var tween2 = new Tween(this, 0.1f, new TweenConfig().floatProp("rotation", 35));
        var tween3 = new Tween(this, 0.1f, new TweenConfig().floatProp("rotation", 0));

        var myChain = new TweenChain();
        myChain.append(tween1).append(tween2).append(tween3);
        myChain.autoRemoveOnComplete = true;

        // fire the chain!
        myChain.play();
    }

    /// <summary>
    /// The target scales are read when the method is called. From a resting 2.8 it pulses toward
    /// 4.8 five times in ping-pong, then returns to 2.8. A call made during a swell takes the
    /// enlarged scale as its resting value.
    /// </summary>
    public void ScaleSwell()
    {
        var growSwell = new Tween(this, 0.05f, new TweenConfig().floatProp("scale", scale + 2).setIterations(5, LoopType.PingPong));
        var lowerSwell = new Tween(this, 0.025f, new TweenConfig().floatProp("scale",scale));
        var myChain = new TweenChain();
        myChain.append(growSwell).append(lowerSwell);

        myChain.autoRemoveOnComplete = true;

        // fire the chain!
        myChain.play();
    }

    /// <summary>
    /// This setter writes only breakoutOfGroup, unlike ActiveChange, and when the value is true and
    /// the enemy is active it starts Breakout at once with the current tillBreakoutTime.
    /// </summary>
    public bool BreakoutChange
    {

        get
        {
            return breakoutOfGroup;
        }
        set
        {
            breakoutOfGroup = value;

            if (breakoutOfGroup && active)
            {
                GMain.instance.StartCoroutine(Breakout());

            }
        }
    }

    /// <summary>
    /// True when x is a multiple of n; an n of 0 throws DivideByZeroException.
    /// </summary>
    private bool IsDivisble(int x, int n)
    {
        return (x % n) == 0;
    }

    /// <summary>
    /// Rerolls the free-movement pattern: regular enemies roll over the widest range, each boss
    /// type rolls over its own narrower range, and special enemies keep their trait.
    /// </summary>
    private void ResetMovementTrait()
    {
        if (!special)
        {
            if (!boss)
            {
                movementTrait = RXRandom.Range(1, 6);
            }
            else
            {
                if (this is EnemyOneBoss)
                {
                    movementTrait = 1;
                }
                else if (this is EnemyTwoBoss)
                {
                    movementTrait = RXRandom.Range(1, 3);
                }
                else if (this is EnemyThreeBoss)
                {
                    movementTrait = RXRandom.Range(1, 4);
                }
                else if (this is EnemyFourBoss)
                {
                    movementTrait = RXRandom.Range(1, 3);
                }
                else if (this is EnemyFiveBoss)
                {
                    movementTrait = RXRandom.Range(1, 3);
                }
            }
        }
    }

    /// <summary>
    /// Waits tillBreakoutTime, then builds the path before turning grouped movement off, so the
    /// first free-movement Update already has control points. CleanUp at the end makes any other
    /// Breakout still waiting for this enemy quit when it wakes.
    /// </summary>
    public virtual IEnumerator Breakout()
    {
        yield return new WaitForSeconds(tillBreakoutTime);

        // Lets ReturnEnemyToGroup or an earlier breakout cancel this one during the wait.
        if (stopBreakoutCoroutines)
        {
            yield break;
        }

        GetStartPointAndPath();

        GroupChange = false;
        // Draws the breaking-out enemy above its group.
        MoveToFront();
        CleanUp();
    }

    /// <summary>
    /// Polls every 0.05 s until the enemy's horizontal extent overlaps the play area, which is the
    /// screen narrowed by gameScreenOffset on each side, then activates it through ActiveChange.
    /// Example: with halfWidth 512, offset 100 and width 40, it activates once x lies between -432
    /// and 432. The loop also ends when something else sets active or stopCoroutines.
    /// </summary>
    static IEnumerator CheckInViewPort(GSpriteEnemyGameObject enemy)
    {
        while (!enemy.active)
        {
            yield return new WaitForSeconds(0.05F);
            if (enemy.stopCoroutines)
            {
                yield break;
            }

            if (enemy.x + enemy.width/2 > -Futile.screen.halfWidth + GMain.instance.gameScreenOffset 
                && enemy.x - enemy.width/2 < Futile.screen.halfWidth - GMain.instance.gameScreenOffset)
            {
                enemy.ActiveChange = true;
                yield break;
            }
        }
    }

    /// <summary>
    /// Paused enemies and icons do nothing. Grouped enemies follow the level's group routine, free
    /// enemies follow their movementTrait, and special enemies always follow the Bezier path. Trait
    /// 2 maps to GroupedMovementThree and trait 3 to GroupedMovementTwo, the same mapping Move
    /// uses.
    /// </summary>
    public virtual void Update()
    {
        if (!isIcon && !isPaused)
        {
            if (!special)
            {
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
                    else if (groupedMovementTrait == 3)
                    {
                        EnemyMovementCalculation.GroupedMovementTwo(this);
                    }

                }
                else
                {
                    if (movementTrait == 1)
                    {
                        EnemyMovementCalculation.BezierPathMovement(this);
                    }
                    if (movementTrait == 2)
                    {
                        EnemyMovementCalculation.BezierPathMovement(this);

                    }
                    if (movementTrait == 3)
                    {
                        EnemyMovementCalculation.BezierPathMovement(this);

                    }
                    if (movementTrait == 4)
                    {
                        EnemyMovementCalculation.BezierPathMovement(this);

                    }
                    if (movementTrait == 5)
                    {
                        EnemyMovementCalculation.PatternPositionTwo(this);

                    }
                }
            }
            else
            {
                EnemyMovementCalculation.BezierPathMovement(this);
            }

            // Firing happens only outside the group. The check uses the previous frame's roll and
            // then rerolls, so a bound of 400 gives about one chance in 400 per frame while the
            // enemy is inside the play area. Bosses are excluded here.
            if (canFire && !groupedMovement)
            {

                if (fireRan == 1 && x > -Futile.screen.halfWidth + GMain.instance.gameScreenOffset && x < Futile.screen.halfWidth - GMain.instance.gameScreenOffset && !boss)
                {
                    CreateRegularEnemyWeapon();
                }

                fireRan = GetFireRan(this);

            }

        }

    }

    /// <summary>
    /// Advances group motion for every non-special enemy, whatever groupedMovement holds, and then
    /// recycles enemies that leave the screen. Below the bottom edge, regular enemies return to the
    /// group and special ones restart their path. At the sides, only active regular enemies that
    /// are past the play-area edge by half their width return.
    /// </summary>
    public virtual void Move()
    {
        if (!isIcon && !isPaused)
        {
            if (!special)
            {
                if (groupedMovementTrait == 1)
                {
                    EnemyMovementCalculation.MoveGroupedMovementOne(this);

                }
                else if (groupedMovementTrait == 2)
                {
                    EnemyMovementCalculation.MoveGroupedMovementThree(this);
                }
                else if (groupedMovementTrait == 3)
                {
                    EnemyMovementCalculation.MoveGroupedMovementTwo(this);
                }
            }

            if (y < -Futile.screen.halfHeight)
            {
                if (!special)
                {
                    ReturnEnemyToGroup();
                }
                if (special)
                {
                    RestartSpecialMovement();
                }

            }

            // ReturnEnemyToGroup clears active, so an enemy already returned by the bottom check
            // is not returned twice in the same call.
            if (active)
            {
                if (x < -Futile.screen.halfWidth + GMain.instance.gameScreenOffset - width/2)
                {
                    if (!special)
                    {
                        ReturnEnemyToGroup();
                    }

                }

                else if (x > Futile.screen.halfWidth - GMain.instance.gameScreenOffset + width/2)
                {
                    if (!special)
                    {
                        ReturnEnemyToGroup();
                    }
                }

            }

        }
    }

    /// <summary>
    /// Called at the end of Breakout; it blocks further breakouts until ReturnEnemyToGroup clears
    /// the flag.
    /// </summary>
    public virtual void CleanUp()
    {
        stopBreakoutCoroutines = true;
    }

    public virtual bool GroupChange
    {

        get
        {
            return groupedMovement;
        }
        set
        {
            groupedMovement = value;
        }
    }

    public virtual bool SetSpecial
    {
        get
        {
            return special;
        }
        set
        {
            special = value;
        }
    }

    /// <summary>
    /// Builds the breakout path from where the enemy is now. Special enemies get a path only for
    /// trait 1. Bosses with traits 1 to 3 get a random path, while bosses with traits 4 to 6 and
    /// regular enemies with 1 to 6 get BezierPathOne after breakoutDirection is set from their half
    /// of the screen. Other trait values build nothing and leave q0 unchanged.
    /// </summary>
    public virtual void GetStartPointAndPath()
    {
        if (special)
        {
            if (movementTrait == 1)
            {
                EnemyMovementCalculation.BezierPathSpecialOne(this);

            }
        }
        else if (boss)
        {

            switch (movementTrait)
            {

                case 1:
                case 2:
                case 3:
                    
                    EnemyMovementCalculation.BezierPathRandom(this);
                    // After a return to the group, time is 0 here, so q0 is the start of the first
                    // segment.
                    q0 = EnemyMovementCalculation.GetPoint(time, startPointS1, controlPoint1S1, controlPoint2S1, endPointS1);
                    break;

                case 4:
                case 5:
                case 6:
                    if (x <= 0)
                    {
                        breakoutDirection = "left";
                        EnemyMovementCalculation.BezierPathOne(this);

                    }
                    else if (x > 0)
                    {
                        breakoutDirection = "right";
                        EnemyMovementCalculation.BezierPathOne(this);

                    }
                    q0 = EnemyMovementCalculation.GetPoint(time, startPointS1, controlPoint1S1, controlPoint2S1, endPointS1);
                    break;

            }


        }
        else
        {

            switch (movementTrait)
            {

                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    if (x <= 0)
                    {
                        breakoutDirection = "left";
                        EnemyMovementCalculation.BezierPathOne(this);
                        
                    }
                    else if (x > 0)
                    {
                        breakoutDirection = "right";
                        EnemyMovementCalculation.BezierPathOne(this);
                        
                    }
                    q0 = EnemyMovementCalculation.GetPoint(time, startPointS1, controlPoint1S1, controlPoint2S1, endPointS1);
                    break;

            }

        }
    }

    /// <summary>
    /// Each weapon creator registers its projectiles in InGamePage._enemyWeapons and adds them to
    /// this enemy's stage at its position; the regular bullet also takes the enemy's color.
    /// </summary>
    public virtual void CreateRegularEnemyWeapon()
    {

        EnemyBulletOne newWeapon = new EnemyBulletOne(color);
        InGamePage._enemyWeapons.Add(newWeapon);
        newWeapon.x = x;
        newWeapon.y = y;
        _stage.AddChild(newWeapon);

    }

    public void CreateEnemyBossWeaponOne()
    {

        EnemyBossWeaponOne newWeapon = new EnemyBossWeaponOne(EnemyBossWeaponOne.WeaponType.Straight);
        InGamePage._enemyWeapons.Add(newWeapon);
        newWeapon.x = x;
        newWeapon.y = y;
        _stage.AddChild(newWeapon);

    }

    public void CreateEnemyHomingWeapon()
    {

        EnemyHomingBullet newWeapon = new EnemyHomingBullet(GMain.instance.playerX);
        InGamePage._enemyWeapons.Add(newWeapon);
        newWeapon.x = x;
        newWeapon.y = y;
        _stage.AddChild(newWeapon);

    }

    public void CreateEnemySpreadWeapon()
    {

        EnemySpreadWeapon weaponOne = new EnemySpreadWeapon(EnemySpreadWeapon.Direction.Left);
        EnemySpreadWeapon weaponTwo = new EnemySpreadWeapon(EnemySpreadWeapon.Direction.Center);
        EnemySpreadWeapon weaponThree = new EnemySpreadWeapon(EnemySpreadWeapon.Direction.Right);

        weaponOne.x = x;
        weaponOne.y = y;

        weaponTwo.x = x;
        weaponTwo.y = y;

        weaponThree.x = x;
        weaponThree.y = y;

        InGamePage._enemyWeapons.Add(weaponOne);
        InGamePage._enemyWeapons.Add(weaponTwo);
        InGamePage._enemyWeapons.Add(weaponThree);

        _stage.AddChild(weaponOne);
        _stage.AddChild(weaponTwo);
        _stage.AddChild(weaponThree);

    }

    /// <summary>
    /// Spawns four rain projectiles with index 0 to 3. The loop variable hides the x property, so
    /// the position is read from this.x, and index is set before StartRain.
    /// </summary>
    public void CreateEnemyWeaponRain()
    {

        for (int x = 0; x <= 3; x++)
        {
            EnemyBossWeaponOne newWeapon = new EnemyBossWeaponOne(EnemyBossWeaponOne.WeaponType.Rain);
            InGamePage._enemyWeapons.Add(newWeapon);
            newWeapon.index = x;
            newWeapon.x = this.x;
            newWeapon.y = this.y;
            newWeapon.StartRain();
            _stage.AddChild(newWeapon);
        }
    }

    /// <summary>
    /// Restarts a special enemy's path from its first segment without building a new one.
    /// </summary>
    public virtual void RestartSpecialMovement()
    {
        time = 0;
        segment = 1;
    }

    /// <summary>
    /// Puts the enemy back in its slot unseen and then fades it in: alpha goes to 0 and scale rises
    /// by 5 (2.8 becomes 7.8), then a 0.5 s tween brings back alpha 1 and the old scale. It also
    /// clears both stop flags so new coroutines can run, resets path progress, rerolls the trait
    /// and sets breakoutOfGroup, so the next activation schedules another breakout.
    /// </summary>
    public virtual void ReturnEnemyToGroup()
    {
        alpha = 0;
        active = false;
        hitID = 0;
        scale = scale + 5;

        // Bosses keep the hits they have taken across returns.
        if (!boss)
        {
            killHits = 0;
        }
        breakoutOfGroup = true;

        SetPosition(oldGroupPositionHolderX, oldGroupPositionHolderY);

        GroupChange = true;
        stopBreakoutCoroutines = false;
        stopCoroutines = false;

        time = 0;
        segment = 1;

        ResetMovementTrait();

        // The target scale is computed after the +5, so the tween lands on the scale the enemy had
        // before this call; HandleEnemyBackInGroup runs when it ends.
        Go.to(this, 0.5f, new TweenConfig().floatProp("alpha", 1).floatProp("scale", scale - 5).onComplete(HandleEnemyBackInGroup));

        // GET RID OF ROTATION ON THIS OBJECT NOW
        if (rotation != 0)
        {
            Go.to(this, 0.5f, new TweenConfig().floatProp("rotation", 0));
        }
    }

    /// <summary>
    /// Returns a random roll whose bound sets the firing odds. For regular enemies the bound
    /// shrinks every 10 levels and is lowered by a per-type helper, except below level 10 and from
    /// level 50 up. Example: EnemyThree at level 25 uses 300 - 75 = 225, and any other type at
    /// level 45 uses 200 - 125 = 75. Bosses use a fixed bound per type, and a boss of none of the
    /// five listed types gets 125 with no roll.
    /// </summary>
    public static int GetFireRan(GSpriteEnemyGameObject enemy)
    {

        int fireHelper;

        if (enemy is EnemyOne)
        {
            fireHelper = 0;
        }
        else if (enemy is EnemyTwo)
        {
            fireHelper = 50;
        }
        else if (enemy is EnemyThree)
        {
            fireHelper = 75;
        }
        else if (enemy is EnemyFour)
        {
            fireHelper = 100;
        }
        else
        {
            fireHelper = 125;
        }

        int fireRan = 125;

        if (!enemy.boss)
        {
            if (GMain.instance.level < 10)
            {
                fireRan = RXRandom.Int(400);
            }
            else if (GMain.instance.level >= 10 && GMain.instance.level < 20)
            {
                fireRan = RXRandom.Int(350 - fireHelper);
            }
            else if (GMain.instance.level >= 20 &&
                GMain.instance.level < 30)
            {
                fireRan = RXRandom.Int(300 - fireHelper);
            }
            else if (GMain.instance.level >= 30 && GMain.instance.level < 40)
            {
                fireRan = RXRandom.Int(250 - fireHelper);
            }
            else if (GMain.instance.level >= 40 && GMain.instance.level < 50)
            {
                fireRan = RXRandom.Int(200 - fireHelper);
            }
            else
            {
                fireRan = RXRandom.Int(150);
            }
        }
        else if (enemy is EnemyOneBoss)
        {
            fireRan = RXRandom.Int(125);
        }
        else if (enemy is EnemyTwoBoss)
        {
            fireRan = RXRandom.Int(100);
        }
        else if (enemy is EnemyThreeBoss)
        {
            fireRan = RXRandom.Int(75);
        }
        else if (enemy is EnemyFourBoss)
        {
            fireRan = RXRandom.Int(75);
        }
        else if (enemy is EnemyFiveBoss)
        {
            fireRan = RXRandom.Int(50);
        }

        return fireRan;

    }

    /////////////////////////////////////////////////////////////////////////
    //////////////////////////// TWEENS /////////////////////////////////////
    ///////////////////////////////////////////////////////////////////////

    public static void HandleEnemyBackInGroup(AbstractTween tween)
    {
        // Runs when the return tween ends. Regular enemies are snapped to exactly 2.8 whatever the
        // tween left, bosses keep their tweened scale, and then the viewport check decides when
        // the enemy becomes active again.
        GSpriteEnemyGameObject enemy = (tween as Tween).target as GSpriteEnemyGameObject;

        if (!enemy.boss)
        {
            if (enemy.scale != 2.8F)
            {
                enemy.scale = 2.8F;
            }
        }
        GMain.instance.StartCoroutine(CheckInViewPort(enemy));
    }
}
