/*
 * Runs the in-game screen of a vertical shooter. Start builds layered containers, the side HUD
 * panels and the player, then starts a tutorial or normal start coroutine. From then on,
 * HandleUpdate runs every frame: it moves the player, enemies, shots, bonuses and background,
 * tests rectangle overlaps, and applies hits, score, lives and bonus pickups. Level flow runs
 * through the LevelChange setter, which stores the level on GMain.instance, starts StartGame to
 * spawn a pattern grid or a boss, and ends the run at levels 10, 20, 30, 40 and 50. Score, level,
 * weapon type, shot counters and tutorial flags all live on GMain.instance. Timed work runs as
 * coroutines on GMain.instance, which CleanUp stops together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

/// <summary>
/// Implements FMultiTouchableInterface so that, once HandleAddedToStage registers the page,
/// Futile's touch manager delivers every touch frame to HandleMultiTouch.
/// </summary>
public class InGamePage : GPage, FMultiTouchableInterface {
	/// <summary>
	/// The multiplier label on screen at the moment. ScoreMultiplierEffect replaces it and
	/// ResetScoreMulitplierLabel takes it off the HUD. The field stays null until the first
	/// multiplier effect and is never set back to null.
	/// </summary>
	private FLabel scoreMultiplierEffectLabel;
	/// <summary>
	/// Becomes true once the kill streak in EnemiesKilledBeforeHit reaches 10, and false again
	/// below that.
	/// </summary>
	private bool multiplier = false;

	// FParticleSystem Variables
	private FParticleSystem fParticleSystem = new FParticleSystem(350);
	/// <summary>
	/// Smaller particle system on the HUD layer, used only for the burst around the multiplier
	/// label. HandleMultiplierLabelMoveComplete moves it to the front before each burst.
	/// </summary>
	private FParticleSystem scoreMultiplierParticleSystem = new FParticleSystem(100);

	// FParticleDefinition Variables
	private FParticleDefinition pixelOneParticle = new FParticleDefinition("pixel_1x1");
	private FParticleDefinition pixelBossParticleBordered = new FParticleDefinition("pixel_6x6_bordered");
	/// <summary>
	/// The four boss death templates; GetBossParticle picks one at random for each particle of the
	/// boss death burst.
	/// </summary>
	private FParticleDefinition pixelBossParticle_1 = new FParticleDefinition("enemyBossOneDeath_1");
	private FParticleDefinition pixelBossParticle_2 = new FParticleDefinition("enemyBossOneDeath_2");
	private FParticleDefinition pixelBossParticle_3 = new FParticleDefinition("enemyBossOneDeath_3");
	private FParticleDefinition pixelBossParticle_4 = new FParticleDefinition("enemyBossOneDeath_4");
	/// <summary>
	/// Uses the same element as pixelOneParticle but is kept as its own template, so the large
	/// white flash scales set on it never leak into the small debris particles.
	/// </summary>
	private FParticleDefinition enemyHitExplos = new FParticleDefinition("pixel_1x1");

	/// <summary>
	/// Score multiplier applied in EnemyScoreCalc: 1 plus 0.01 for each kill since the last player
	/// hit. For example, a streak of 37 gives 1.37.
	/// </summary>
	private float multiplierValue = 1f;
    /// <summary>
    /// Particles per burst. CreateEnemyDeathEffect lowers it to 25 when an enemy dies while _ready
    /// is false, and nothing in this class raises it again.
    /// </summary>
    private int _pixelExplosionCount = 50;
	/// <summary>
	/// Backing field for EnemiesKilledBeforeHit. Write through the property so that multiplierValue
	/// and multiplier follow it.
	/// </summary>
	int enemiesKilledBeforeHit = 0;
	/// <summary>
	/// Counted up at the end of every HandleUpdate. A background piece is added on every third
	/// frame, while fewer than 35 exist.
	/// </summary>
	private int _frameCount = 0;
    /// <summary>
    /// Start creates it at 120 BPM and ChangeBPM retunes it. HandleUpdate ticks it every frame to
    /// drive the multiplier label's scale and rotation pulse.
    /// </summary>
    public WTPulsator pulsator;

	/// <summary>
	/// Last finger position inside the move area. Horizontal drags are measured from it.
	/// </summary>
	private Vector2 _lastTouchPos = new Vector2(0, 0);

	/// <summary>
	/// Laser shots left. HandleCyanLaserBonusCollision sets it to 3, and each laser fired lowers it
	/// through SpecialWeaponCountChange.
	/// </summary>
	private int _specialWeaponCount = 0;
	/// <summary>
	/// Holds the killCount of the boss most recently spawned by CreateBossEnemy.
	/// </summary>
	private int _bossLife = 0;
	/// <summary>
	/// Set in LevelChange for boss levels. While true, the score coin and weapon timers run faster,
	/// and HandleUpdate skips the kill-count bonuses.
	/// </summary>
	private bool bossBattle = false;

	/// <summary>
	/// Kill-count bonus triggers. Hits and kills raise each counter, and when a counter reaches its
	/// interval HandleUpdate drops a bonus, then draws a new random interval and zeroes the
	/// counter.
	/// </summary>
	private int lifeBonusKillCount = 0;
	private int lifeBonusKillInterval = RXRandom.Range(55, 135);
	private int weaponBonusKillCount = 0;
	private int weaponBonusKillInterval = RXRandom.Range(58, 185);

	/// <summary>
	/// X position for the next life icon. It starts 55 points in from the left edge, moves right by
	/// icon width plus 2 for each icon added, and moves back the same amount for each icon removed.
	/// </summary>
	private float _currentLifeHudPosX = -Futile.screen.halfWidth + 55f;
	/// <summary>
	/// Seconds to wait before the next timer-driven spawn. These are the first values; each
	/// coroutine draws a new interval after every spawn.
	/// </summary>
	private float _scoreCoinBonusInterval = RXRandom.Range(30, 60);
	private float _weaponBonusInterval = RXRandom.Range(60, 120);
	private float _lifeBonusInterval = RXRandom.Range(30, 60);
	/// <summary>
	/// Boss countdown in seconds. CreateBossInfoHud resets it for each boss. When HandleUpdate
	/// brings it to 0 or below, the player dies and HandleSceneTransition picks the game over page.
	/// </summary>
	private float _bossTimeLeft = 60f;
    /// <summary>
    /// While true, hit boxes for the player, enemies, shots, bonuses and both touch areas are drawn
    /// every frame.
    /// </summary>
    private bool _debug = true;
    /// <summary>
    /// Allows one shot per touch: firing clears it, and only a touch that ends inside _fireRect
    /// sets it again.
    /// </summary>
    private bool _canFire = true;
    /// <summary>
    /// Gates all gameplay in HandleUpdate and the touch input. It is also the loop condition of the
    /// bonus coroutines, so clearing it lets them finish after their current wait.
    /// </summary>
    private bool _ready = false;
    private bool _touchBegan = false;
    private bool _specialWeaponSelected = false;
    private bool _allBreakout = false;
    /// <summary>
    /// Blocks touch firing. Start and every UpdateMaxScoreVars set it, and it is cleared when an
    /// enemy of the new wave finishes its drop-in tween, or when tutorial segment 1 begins.
    /// </summary>
    private bool _disableFire = false;
    private float _lastTouchX;
    private float _lastTouchY;
	/// <summary>
	/// Move area, in Futile coordinates with the origin at the screen centre: x runs from the left
	/// edge to +100 and y from the bottom edge to the middle, so it covers the lower-left part of
	/// the screen.
	/// </summary>
	private Rect _tRect = new Rect(-Futile.screen.halfWidth, -Futile.screen.height / 2, Futile.screen.halfWidth + 100, Futile.screen.height / 2);
	/// <summary>
	/// Fire area: x from 100 to the right edge, lower half of the screen. Rect.Contains includes
	/// xMin but excludes xMax, so a touch at exactly x = 100 falls in the fire area and not the
	/// move area.
	/// </summary>
	private Rect _fireRect = new Rect(100, -Futile.screen.height / 2, Futile.screen.halfWidth - 100, Futile.screen.height / 2);

    /// <summary>
    /// Supplies the enemy grid and its row width for each level index.
    /// </summary>
    private PatternLoader _patternLoader = new PatternLoader();

    /// <summary>
    /// The HUD labels are created with empty text here; CreateControlHud fills in text, position,
    /// scale and colour.
    /// </summary>
    private FLabel _scoreLabel = new FLabel(GMain.instance.font1, string.Empty);
    private FLabel _score = new FLabel(GMain.instance.font1, string.Empty);

    private FLabel _shotAccuracyLabel = new FLabel(GMain.instance.font1, string.Empty);
    private FLabel _lifeLabel = new FLabel(GMain.instance.font1, string.Empty);
    private FLabel _shotAccuracy = new FLabel(GMain.instance.font1, string.Empty);

    private FLabel _levelLabel = new FLabel(GMain.instance.font1, string.Empty);
    private FLabel _level = new FLabel(GMain.instance.font1, string.Empty);

	private FLabel _specialWeaponLabel = new FLabel(GMain.instance.font1, string.Empty);
	private FLabel _specialWeaponCountLabel = new FLabel(GMain.instance.font1, string.Empty);

    private FLabel _startLabel = new FLabel(GMain.instance.font1, string.Empty);

    private FLabel _enemyLabel = new FLabel(GMain.instance.font1, string.Empty);

    private FLabel _bossLabel = new FLabel(GMain.instance.font1, string.Empty);

    /// <summary>
    /// Arrow shown during tutorial segments 2 and 3, pointing at the HUD side being explained.
    /// </summary>
    private FLabel _arrowIndicator = new FLabel(GMain.instance.font4, string.Empty);

    /// <summary>
    /// One label per enemy type, showing the last score that type earned. ScoreIdentifierEffect
    /// writes them and EnemyBreakoutEffect flies numbers toward them.
    /// </summary>
    private FLabel _enemyOneScoreInfo = new FLabel(GMain.instance.font1, string.Empty);
    private FLabel _enemyTwoScoreInfo = new FLabel(GMain.instance.font1, string.Empty);
    private FLabel _enemyThreeScoreInfo = new FLabel(GMain.instance.font1, string.Empty);
    private FLabel _enemyFourScoreInfo = new FLabel(GMain.instance.font1, string.Empty);
    private FLabel _enemyFiveScoreInfo = new FLabel(GMain.instance.font1, string.Empty);

    /// <summary>
    /// Boss countdown label, rewritten every frame as mm:ss by HandleUpdate during boss levels.
    /// </summary>
    private FLabel _bossTime = new FLabel(GMain.instance.font1, string.Empty);

    /// <summary>
    /// Special weapon button. CreateSpecialWeaponButton sets it up and subscribes its handlers, and
    /// SpecialWeaponCountChange unsubscribes and removes it once the ammo reaches zero.
    /// </summary>
    private FButton _specialWeapon = new FButton("laser_11x11_icon");
	private FSprite _lOneButton = new FSprite ("OUYA_L1");
	private FLabel _lOneButtonLabel = new FLabel(GMain.instance.font1, string.Empty);
    private List<FButton> _specialWeaponButtons = new List<FButton>();
	/// <summary>
	/// Every live enemy. Death code checks for a count of 1 before the dying enemy is removed, and
	/// that is the signal to advance the level.
	/// </summary>
	private List<GSpriteEnemyGameObject> _enemies = new List<GSpriteEnemyGameObject>();
    private List<GSpriteBonusGameObject> _bonuses = new List<GSpriteBonusGameObject>();
    private List<GSpriteWeaponGameObject> _weapons = new List<GSpriteWeaponGameObject>();
    private List<Background> _background = new List<Background>();
    private List<LifeHud> _lifeHud = new List<LifeHud>();
    private List<ScoreCoinBonusParticle> _scoreCoinBonusParticle = new List<ScoreCoinBonusParticle>();

    /// <summary>
    /// Only CreatePlayer adds to this list, once from Start, and PlayerDeath empties it. Code reads
    /// _player[0], so most accesses first check Count.
    /// </summary>
    public List<Player> _player = new List<Player>();
	/// <summary>
	/// Public and static, so it can be reached without a reference to this page. This class
	/// hit-tests, updates and removes enemy shots but never adds any.
	/// </summary>
	public static List<GSpriteEnemyWeaponGameObject> _enemyWeapons = new List<GSpriteEnemyWeaponGameObject>();
	/// <summary>
	/// Queue of open tutorial context menus. The static button handler and CleanUpContextMenu
	/// always act on index 0.
	/// </summary>
	private static List<ContextMenuWithButton> _contextMenu = new List<ContextMenuWithButton>();

    /// <summary>
    /// Maps each grid enemy's cell index to the enemy. The column breakout setters use it, and
    /// deaths remove entries. Bosses are never added.
    /// </summary>
    private Dictionary<int, GSpriteEnemyGameObject> _enemyDict = new Dictionary<int, GSpriteEnemyGameObject>();

	/// <summary>
	/// One slot per grid cell, 66 in all (6 rows of 11). An occupied cell holds its own index, a
	/// dead enemy's cell holds 100, and an empty cell stays 0. It is null on boss levels and after
	/// LevelCleanup, which is why every use checks for null.
	/// </summary>
	private int[] _enemyPatternBreakout;
    /// <summary>
    /// Column breakout flags. Write them through the ChangeEnemyColDone properties so that
    /// surviving enemies actually break out; LevelCleanup sets the fields directly so that it can
    /// reset them without triggering breakouts.
    /// </summary>
    private bool _enemyColDone1;
    private bool _enemyColDone2;
    private bool _enemyColDone3;
    private bool _enemyColDone4;
    private bool _enemyColDone5;
    private bool _enemyColDone6;
    private bool _enemyColDone7;
    private bool _enemyColDone8;
    private bool _enemyColDone9;
    private bool _enemyColDone10;
    private bool _enemyColDone11;
	
	/// <summary>
	/// Start adds these to _gameScreenHolder in draw order: background, player, enemies, bonuses,
	/// effects, HUD. Screen shakes act on _gameScreenHolder as a whole.
	/// </summary>
	private FContainer _backgroundHolder = new FContainer();
	private FContainer _playerHolder = new FContainer();
	private FContainer _enemyHolder = new FContainer();
	private FContainer _bonusHolder = new FContainer();
	private FContainer _effectHolder = new FContainer();
	private FContainer _gameScreenHolder = new FContainer();
	private FContainer _hudHolder = new FContainer();
    private FContainer _rectContainer = new FContainer();

    /// <summary>
    /// Translucent strips behind each enemy-list row; their alpha falls from 0.55 for type one to
    /// 0.15 for type five.
    /// </summary>
    private FContainer _enemyOneIconBackgroundRect;
    private FContainer _enemyTwoIconBackgroundRect;
    private FContainer _enemyThreeIconBackgroundRect;
    private FContainer _enemyFourIconBackgroundRect;
    private FContainer _enemyFiveIconBackgroundRect;
	private FContainer _bossBackgroundHudRect;

    private FContainer _specialWeaponButtonRect;
    /// <summary>
    /// Boss life bar. Its width is rewritten on each boss hit by UpdateBossInfoHudLife.
    /// </summary>
    private FSprite _bossLifeIndicatorRect;

    private TutorialWindow _tutorialWindow;

	/// <summary>
	/// Small enemy-list icons. They dim to alpha 0.2 until their type scores, and are flagged
	/// eliminated once the matching boss level has passed.
	/// </summary>
	private EnemyOne _enemyOneIcon;
	private EnemyTwo _enemyTwoIcon;
	private EnemyThree _enemyThreeIcon;
	private EnemyFour _enemyFourIcon;
	private EnemyFive _enemyFiveIcon;

    private FContainer _enemyHud;

    /// <summary>
    /// Large icons for the boss panel, created per boss by CreateBossInfoHud and slid away by
    /// RemoveBossHudInfo.
    /// </summary>
    private EnemyOne _enemyOneBossIcon;
    private EnemyTwo _enemyTwoBossIcon;
    private EnemyThree _enemyThreeBossIcon;
    private EnemyFour _enemyFourBossIcon;
    private EnemyFive _enemyFiveBossIcon;

    /// <summary>
    /// FPS sampling: HandleUpdate counts frames and recomputes fps each time more than 0.2 s of
    /// real time has passed.
    /// </summary>
    private float updateInterval = 0.2f;
    private double lastInterval;
    private int frames;
    private float fps;
    private int intFps;
    private FLabel _fps;

    /// <summary>
    /// Gamepad input handler. CreateControlHud creates and starts it, and HandleOuya polls it at
    /// the top of every HandleUpdate.
    /// </summary>
    InputHandlerPattern _cInputHandler;
	private FSprite _ouya_O;
	private FSprite _ouya_L1;
	private FSprite _ouya_LS_LEFT;
	private FSprite _ouya_LS_RIGHT;
    private FLabel _fireLabel = new FLabel(GMain.instance.font1, "fire");
    private FLabel _laserLabel = new FLabel(GMain.instance.font1, "laser");
    private FLabel _moveLabel = new FLabel(GMain.instance.font1, "move");

    /// <summary>
    /// Waits 1.5 s, then switches the playlist. LevelChange starts it on Futile.instance, so
    /// CleanUp, which stops only GMain.instance coroutines, does not cancel it.
    /// </summary>
    IEnumerator PlayBossMusic() {
        yield return new WaitForSeconds(1.5f);
        MasterAudio.ChangePlaylistByName("Boss");
    }

    /// <summary>
    /// Every level change goes through this setter. Order: store the level, recompute the score
    /// caps (which also disables firing), start StartGame (which waits 2 s), then handle special
    /// levels. Levels 9, 19, 29, 39 and 49 are boss levels; 10, 20, 30, 40 and 50 end the run. For
    /// example, killing the last grid enemy on level 8 sets 9, and killing that boss sets 10 and
    /// calls EndLevel.
    /// </summary>
    private	int LevelChange {
		get {
			return GMain.instance.level;
		}
		set {
            GMain.instance.level = value;
            UpdateMaxScoreVars();
			// Started before the switch below, so StartGame is already pending when EndLevel runs;
			// CleanUp inside EndLevel stops it with the other GMain.instance coroutines.
			GMain.instance.StartCoroutine(StartGame());
            switch (value) {
                case 3:
                    // When FullGame returns false, reaching level 3 ends the run through
                    // PlayerDeath, and HandleSceneTransition then goes to the game over page.
                    if(!GMain.instance.FullGame()) {PlayerDeath();}
                    break;
                case 9:
                    // Boss levels add the boss panel after 3 s, set bossBattle so the bonus timers
                    // speed up and the kill-count bonuses stop, and switch to the boss music.
                    GMain.instance.StartCoroutine(CreateBossHud(1));
                    bossBattle = true;
                    Futile.instance.StartCoroutine(PlayBossMusic());
                    break;
                case 19:
                    GMain.instance.StartCoroutine(CreateBossHud(2));
                    bossBattle = true;
                    Futile.instance.StartCoroutine(PlayBossMusic());
                    break;
                case 29:
                    GMain.instance.StartCoroutine(CreateBossHud(3));
                    bossBattle = true;
                    Futile.instance.StartCoroutine(PlayBossMusic());
                    break;
                case 39:
                    GMain.instance.StartCoroutine(CreateBossHud(4));
                    bossBattle = true;
                    Futile.instance.StartCoroutine(PlayBossMusic());
                    break;
                case 49:
                    GMain.instance.StartCoroutine(CreateBossHud(5));
                    bossBattle = true;
                    Futile.instance.StartCoroutine(PlayBossMusic());
                    break;
                case 10:
                    // When the page was entered from the stats page at this level, the flag is
                    // consumed here and play continues instead of ending the run at once.
                    if(!GMain.instance.startedFromStatsPage) {EndLevel();} else {GMain.instance.startedFromStatsPage = false;}
                    break;
                case 20:
                    if(!GMain.instance.startedFromStatsPage){EndLevel();} else {GMain.instance.startedFromStatsPage = false;}
                    break;
                case 30:
                    if(!GMain.instance.startedFromStatsPage){EndLevel();} else {GMain.instance.startedFromStatsPage = false;}
                    break;
                case 40:
                    if(!GMain.instance.startedFromStatsPage){EndLevel();} else {GMain.instance.startedFromStatsPage = false;}
                    break;
                case 50:
                    if(!GMain.instance.startedFromStatsPage){EndLevel();} else {GMain.instance.startedFromStatsPage = false;}
                    break;
            }
		}
	}

	/// <summary>
	/// The setter adds rather than assigns: "ScoreChange = 500" raises GMain.instance.score by 500.
	/// The getter returns the running total.
	/// </summary>
	private int ScoreChange {
		get {
			return GMain.instance.score;
		}
		set {
			GMain.instance.score += value;
		}
	}

	/// <summary>
	/// Setting the streak recomputes the multiplier. For example, 0 gives exactly 1, and 25 gives
	/// 25 × 0.01 + 1 = 1.25. The multiplier flag turns on from 10 kills.
	/// </summary>
	private int EnemiesKilledBeforeHit {
		get {
			return enemiesKilledBeforeHit;
		}
		set {
			enemiesKilledBeforeHit = value;
			if (enemiesKilledBeforeHit != 0) {
				multiplierValue = (enemiesKilledBeforeHit * 0.01f) + 1f;
			} else {
				multiplierValue = 1f;
			}
            if(enemiesKilledBeforeHit < 10)
            {
                multiplier = false;
            } else
            {
                multiplier = true;
            }
		}
	}

	/// <summary>
	/// HandleFire uses "SpecialWeaponCountChange--", which reads and writes through this property,
	/// so the count label updates on every shot. At zero or below, it returns to bullets,
	/// unsubscribes the button's three handlers so that a later CreateSpecialWeaponButton does not
	/// subscribe them twice, removes the button, labels and shoulder-button hint, and fades the
	/// frame out.
	/// </summary>
	private int SpecialWeaponCountChange {
		get {
			return _specialWeaponCount;
		}
		set {
			_specialWeaponCount = value;
			_specialWeaponCountLabel.text = _specialWeaponCount.ToString();
			if (_specialWeaponCount <= 0) {
				GMain.instance.weaponType = WeaponType.Bullet;
				_specialWeaponSelected = false;
                _specialWeapon.SignalPress -= HandleWeaponButtonPress;
                _specialWeapon.SignalRelease -= HandleWeaponButtonRelease;
                _specialWeapon.SignalReleaseOutside -= HandleWeaponButtonRelease;
				_specialWeapon.RemoveFromContainer();
                _specialWeaponButtons.Remove(_specialWeapon);
				_specialWeaponLabel.RemoveFromContainer();
				_specialWeaponCountLabel.RemoveFromContainer();
				_lOneButton.RemoveFromContainer();
				_lOneButtonLabel.RemoveFromContainer();
                Go.to(_specialWeaponButtonRect, 0.5f, new TweenConfig().floatProp("alpha", 0f));
			}
		}
	}

	/// <summary>
	/// Column 1 is the grid indexes with i % 11 == 1, that is 1, 12, 23, 34, 45 and 56. Setting
	/// true makes each of them that is still alive and still grouped break out. Setting false only
	/// stores the flag.
	/// </summary>
	private bool ChangeEnemyColDone1 {
		get {
			return _enemyColDone1;
		}
		set {
			_enemyColDone1 = value;
            if (_enemyColDone1) {
                for (int i = 1; i <= 56; i++) {
                    if ((i % 11 == 1) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
            }
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 2, 13, 24, 35, 46 and 57.
	/// </summary>
	private bool ChangeEnemyColDone2 {
		get {
			return _enemyColDone2;
		}
		set {
			_enemyColDone2 = value;
			if (_enemyColDone2) {
                for (int i = 2; i <= 57; i++) {
                    if ((i % 11 == 2) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 3, 14, 25, 36, 47 and 58.
	/// </summary>
	private bool ChangeEnemyColDone3 {
		get {
			return _enemyColDone3;
		}
		set {
			_enemyColDone3 = value;
			if (_enemyColDone3) {
                for (int i = 3; i <= 58; i++) {
                    if ((i % 11 == 3) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 4, 15, 26, 37, 48 and 59.
	/// </summary>
	private bool ChangeEnemyColDone4 {
		get {
			return _enemyColDone4;
		}
		set {
			_enemyColDone4 = value;
			if (_enemyColDone4) {
                for (int i = 4; i <= 59; i++) {
                    if ((i % 11 == 4) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 5, 16, 27, 38, 49 and 60.
	/// </summary>
	private bool ChangeEnemyColDone5 {
		get {
			return _enemyColDone5;
		}
		set {
			_enemyColDone5 = value;
			if (_enemyColDone5) {
                for (int i = 5; i <= 60; i++) {
                    if ((i % 11 == 5) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Only stores the flag. Setting it breaks out no enemies.
	/// </summary>
	private bool ChangeEnemyColDone6 {
		get {
			return _enemyColDone6;
		}
		set {
			_enemyColDone6 = value;
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 5, 16, 27, 38, 49 and 60, the same cells
	/// as ChangeEnemyColDone5.
	/// </summary>
	private bool ChangeEnemyColDone7 {
		get {
			return _enemyColDone7;
		}
		set {
			_enemyColDone7 = value;
			if (_enemyColDone7) {
                for (int i = 5; i <= 60; i++) {
                    if ((i % 11 == 5) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 6, 17, 28, 39, 50 and 61.
	/// </summary>
	private bool ChangeEnemyColDone8 {
		get {
			return _enemyColDone8;
		}
		set {
			_enemyColDone8 = value;
			if (_enemyColDone8) {
                for (int i = 6; i <= 61; i++) {
                    if ((i % 11 == 6) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 7, 18, 29, 40, 51 and 62.
	/// </summary>
	private bool ChangeEnemyColDone9 {
		get {
			return _enemyColDone9;
		}
		set {
			_enemyColDone9 = value;
			if (_enemyColDone9) {
                for (int i = 7; i <= 62; i++) {
                    if ((i % 11 == 7) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 8, 19, 30, 41, 52 and 63.
	/// </summary>
	private bool ChangeEnemyColDone10 {
		get {
			return _enemyColDone10;
		}
		set {
			_enemyColDone10 = value;
			if (_enemyColDone10) {
                for (int i = 8; i <= 63; i++) {
                    if ((i % 11 == 8) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

	/// <summary>
	/// Breaks out the surviving grouped enemies at indexes 9, 20, 31, 42, 53 and 64.
	/// </summary>
	private bool ChangeEnemyColDone11 {
		get {
			return _enemyColDone11;
		}
		set {
			_enemyColDone11 = value;
            if (_enemyColDone11) {
                for (int i = 9; i <= 64; i++) {
                    if ((i % 11 == 9) && (_enemyDict.ContainsKey(i)) && (!_enemyDict[i].breakoutOfGroup)) {
                        _enemyDict[i].BreakoutChange = true;
                    }
                }
			}
		}
	}

    /// <summary>
    /// The 4 s wait matches the 4 s entry tween in CreatePlayer. _ready is set before LevelChange
    /// and before the coin coroutine starts, because that coroutine's while loop would exit at once
    /// if _ready were still false. The weapon and life timers are not started here; StartGame
    /// starts them on boss levels.
    /// </summary>
    private IEnumerator NonTutorialStart() {
        yield return new WaitForSeconds(4f);
        Go.to(_hudHolder, 1f, new TweenConfig().floatProp("scale", 1f).setEaseType(EaseType.BackIn));
        _ready = true;
		if (GMain.instance.startedFromStatsPage) {
			// Re-enters the stored level through the setter so that its score caps, boss set-up
			// and StartGame all run for that level.
			LevelChange = GMain.instance.level;
			GMain.instance.startedFromStatsPage = false;
		} else {
			LevelChange = 0;
		}
		GMain.instance.StartCoroutine(StartCreateScoreCoinBonus());
    }

    /// <summary>
    /// Drives the tutorial as a polled state machine. Every 0.5 s it checks
    /// GMain.instance.tutorialSegement. CleanUpContextMenu advances the segment and clears
    /// tutorialWait, and each block below sets tutorialWait again, so each segment's block runs
    /// once. The loop ends when tutorial becomes false, either after segment 3's menu closes or
    /// through ExitTutorialWindow.
    /// </summary>
    private IEnumerator TutorialStart() {
        yield return new WaitForSeconds(4f);
        Go.to(_hudHolder, 1f, new TweenConfig().floatProp("scale", 1f).setEaseType(EaseType.BackIn));
        LevelLabel();
        yield return new WaitForSeconds(2f);
        // Opens the tutorial window only at the very start (segment 0, not waiting) or when the
        // window flag is set.
        if ((GMain.instance.tutorialSegement == 0 && (!GMain.instance.tutorialWait)) || (GMain.instance.tutorialWindow)) {
            _tutorialWindow = new TutorialWindow();
            _hudHolder.AddChild(_tutorialWindow);
        }
        while (GMain.instance.tutorial) {
            yield return new WaitForSeconds(0.5f);
            if ((GMain.instance.tutorialSegement == 1) && (!GMain.instance.tutorialWait)) {
                _ready = true;
                // RepositionPlayer clears _ready again, so gameplay updates stay paused while the
                // player slides to the bottom centre and the next explanation shows.
                yield return new WaitForSeconds(3f);
                RepositionPlayer();
                GMain.instance.tutorialWait = true;

				// Stops the first running tween tagged 25, the id the highlight pulse below is
				// given, before the old rectangle is cleared.
				List<AbstractTween> tween = Go.tweensWithId(25);
                Go.removeTween(tween[0]);
                _rectContainer.RemoveAllChildren();
                _rectContainer.RemoveFromContainer();
                // Rebuilds the highlight over the fire area. It scales in, then fades in a loop
                // with id 25 so that the next segment can find and stop it.
                _rectContainer = CyroToHelpers.CreateRect(_fireRect.x, _fireRect.y, 0f, 0f, _fireRect.width, _fireRect.height, Color.white, 0.1f);
                _rectContainer.scale = 0f;
                _hudHolder.AddChild(_rectContainer);
                Go.to(_rectContainer, 1f, new TweenConfig().floatProp("scale", 1f).setEaseType(EaseType.BackIn));
                Go.to(_rectContainer, 1f, new TweenConfig().floatProp("alpha", 0f).setId(25).setIterations(-1));
                ContextMenuWithButton contextMenu = new ContextMenuWithButton("You can fire by tapping\nthe highlighted area\nto the right.", 400f, 125f, 45f, 30f);
                _contextMenu.Add(contextMenu);
                _hudHolder.AddChild(contextMenu);
                // Touch firing is re-enabled here so the player can try the fire area while this
                // segment's menu is open.
                _disableFire = false;
            }
            if ((GMain.instance.tutorialSegement == 2) && (!GMain.instance.tutorialWait)) {
                _ready = true;
                yield return new WaitForSeconds(3f);
                RepositionPlayer();
                GMain.instance.tutorialWait = true;

				List<AbstractTween> tween = Go.tweensWithId(25);
                Go.removeTween(tween [0]);
				_rectContainer.RemoveAllChildren();
                _rectContainer.RemoveFromContainer();
                // Arrows point left and bounce in from the right edge three times, toward the left
                // HUD panel that this segment's menu describes.
                _arrowIndicator.text = "<\n<\n<";
                _arrowIndicator.scale = 2f;
                _arrowIndicator.color = GMain.instance.red;
                _arrowIndicator.alpha = 0f;
                _arrowIndicator.x = Futile.screen.width;
                _arrowIndicator.y = Futile.screen.halfHeight - 150f;
                _hudHolder.AddChild(_arrowIndicator);
                Go.to(_arrowIndicator, 0.8f, new TweenConfig().floatProp("alpha", 1f).floatProp("x", -Futile.screen.halfWidth + 225f).setIterations(3).setEaseType(EaseType.BounceOut));
                ContextMenuWithButton contextMenu = new ContextMenuWithButton("Your Score, Accuracy,\nLevel, Life and\nSpecial Weapon Button\nare displayed on the\nupper left side.", 400f, 170f, 65f, 50f);
                _contextMenu.Add(contextMenu);
                _hudHolder.AddChild(contextMenu);
            }
            if ((GMain.instance.tutorialSegement == 3) && (!GMain.instance.tutorialWait)) {
                Go.to(_arrowIndicator, 0.5f, new TweenConfig().floatProp("alpha", 0f));
                yield return new WaitForSeconds(1f);
                GMain.instance.tutorialWait = true;
                // Same arrow, now pointing right and bouncing in from the left edge toward the
                // right-hand enemy list.
                _arrowIndicator.text = ">\n>\n>";
                _arrowIndicator.scale = 2f;
                _arrowIndicator.color = GMain.instance.red;
                _arrowIndicator.alpha = 0f;
                _arrowIndicator.x = -Futile.screen.width;
                _arrowIndicator.y = Futile.screen.halfHeight - 150f;
                _hudHolder.AddChild(_arrowIndicator);
                Go.to(_arrowIndicator, 0.8f, new TweenConfig().floatProp("alpha", 1f).floatProp("x", (Futile.screen.halfWidth - 255f)).setIterations(3).setEaseType(EaseType.BounceOut));
                ContextMenuWithButton contextMenu = new ContextMenuWithButton("Last Enemy Score\nrecieved is displayed\non the right side.", 400f, 125f, 45f, 30f);
                _contextMenu.Add(contextMenu);
                _hudHolder.AddChild(contextMenu);
            }
        }
        // Tutorial over. Shot counters are zeroed so tutorial shots do not count toward accuracy
        // or scores, a 1 is stored under the "tutorial" PlayerPrefs key, and all three bonus
        // timers are started.
        _arrowIndicator.RemoveFromContainer();
        _ready = true;
        LevelChange = 0;
        GMain.instance.shotsFired = 0f;
        GMain.instance.shotsHit = 0f;
        GMain.instance.shotAccuracy = 0f;
        PlayerPrefs.SetInt("tutorial", 1);
        GMain.instance.StartCoroutine(StartCreateScoreCoinBonus());
        GMain.instance.StartCoroutine(StartCreateWeaponBonus());
        GMain.instance.StartCoroutine(StartCreateLifeBonus());
    }

	/// <summary>
	/// Spawns 10 special EnemyOne instances, one every 0.2 s, at the top-left corner. Each one is
	/// active at once, uses movement trait 1 and gets its path before it joins the enemy list.
	/// </summary>
	private IEnumerator CreateSpecial() {
		for (int i = 0; i < 10; i++) {
			yield return new WaitForSeconds(0.2f);
			EnemyOne e = new EnemyOne();
			e.x = -Futile.screen.halfWidth;
			e.y = Futile.screen.halfHeight;
			e.ActiveChange = true;
			e.movementTrait = 1;
			e.SetSpecial = true;
			e.GetStartPointAndPath();
			e.center_x = e.x;
			_enemyHolder.AddChild(e);
			_enemies.Add(e);
		}
	}

    /// <summary>
    /// Waits 2 s so that the previous wave's end effects and the level banner do not overlap, then
    /// shows the banner. Boss levels start the weapon and life timers and spawn the boss; every
    /// other level spawns the pattern grid.
    /// </summary>
    private IEnumerator StartGame() {
        yield return new WaitForSeconds(2f);
        LevelLabel();
        switch (GMain.instance.level) {
            case 9:
                GMain.instance.StartCoroutine(StartCreateWeaponBonus());
                GMain.instance.StartCoroutine(StartCreateLifeBonus());
                CreateBossEnemy(GMain.instance.level);
                break;
            case 19:
                GMain.instance.StartCoroutine(StartCreateWeaponBonus());
                GMain.instance.StartCoroutine(StartCreateLifeBonus());
                CreateBossEnemy(GMain.instance.level);
                break;
            case 29:
                GMain.instance.StartCoroutine(StartCreateWeaponBonus());
                GMain.instance.StartCoroutine(StartCreateLifeBonus());
                CreateBossEnemy(GMain.instance.level);
                break;
            case 39:
                GMain.instance.StartCoroutine(StartCreateWeaponBonus());
                GMain.instance.StartCoroutine(StartCreateLifeBonus());
                CreateBossEnemy(GMain.instance.level);
                break;
            case 49:
                GMain.instance.StartCoroutine(StartCreateWeaponBonus());
                GMain.instance.StartCoroutine(StartCreateLifeBonus());
                CreateBossEnemy(GMain.instance.level);
                break;
            default:
                CreatePatternEnemy(GMain.instance.level);
                break;
        }
    }

    /// <summary>
    /// Delays the boss panel 3 s, so it slides in after the level banner.
    /// </summary>
    private IEnumerator CreateBossHud(int enemyType) {
        yield return new WaitForSeconds(3f);
        CreateBossInfoHud(enemyType);
    }

    /// <summary>
    /// _ready is tested only before each wait, so if it turns false during a wait, one more coin is
    /// still created. HandleUpdate's not-ready branch removes such coins each frame. In a boss
    /// battle, extra coins are added and the next wait is 10 to 20 s instead of 20 to 50 s.
    /// </summary>
    private IEnumerator StartCreateScoreCoinBonus() {
        while (_ready) {
		    yield return new WaitForSeconds(_scoreCoinBonusInterval);
			CreateScoreCoinBonus();
            if (bossBattle) {
                int ran = RXRandom.Range(1, 4);
                for (int i = 0; i < ran; i++) {
                    CreateScoreCoinBonus();
                }
                _scoreCoinBonusInterval = RXRandom.Range(10, 20);
            } else {
                _scoreCoinBonusInterval = RXRandom.Range(20, 50);
            }
		}
	}

	/// <summary>
	/// A laser pickup drops only when no laser ammo remains. Boss battles shorten the wait from
	/// 60–120 s to 35–60 s.
	/// </summary>
	private IEnumerator StartCreateWeaponBonus() {
		while (_ready) {
			yield return new WaitForSeconds(_weaponBonusInterval);
			if (_specialWeaponCount == 0) {
				CreateCyanLaserBonus();
			}
			if (bossBattle) {
				_weaponBonusInterval = RXRandom.Range(35, 60);
			} else {
				_weaponBonusInterval = RXRandom.Range(60, 120);
			}
		}
	}

	/// <summary>
	/// A life pickup drops only while fewer than 5 life icons are shown, 5 being the number
	/// CreateControlHud starts with.
	/// </summary>
	private IEnumerator StartCreateLifeBonus() {
		while (_ready) {
			yield return new WaitForSeconds(_lifeBonusInterval);
            if (_lifeHud.Count < 5) {
                CreateLifeBonus();
            }
            _lifeBonusInterval = RXRandom.Range(30, 60);
        }
	}

    /// <summary>
    /// Runs when the close tween ends: cleans up the window and removes it from the HUD.
    /// </summary>
    private void HandleTutorialWindowClose(AbstractTween tween) {
        TutorialWindow tw = (tween as Tween).target as TutorialWindow;
        tw.CleanUp();
        tw.RemoveFromContainer();
    }

    /// <summary>
    /// Clears both tutorial flags at once, so TutorialStart's loop exits on its next poll and the
    /// normal game begins.
    /// </summary>
    public void ExitTutorialWindow() {
        Go.to(_tutorialWindow, 0.35f, new TweenConfig().floatProp("alpha", 0f).floatProp("scale", 0f).onComplete(HandleTutorialWindowClose));
		GMain.instance.tutorialWindow = false;
		GMain.instance.tutorial = false;
	}

	/// BPM Adjusting Method
	public void ChangeBPM() {
		AudioClip test = PlaylistController.activeAudio.clip;
		string name = (test == null ? "empty" : test.name);
		if (name == "in_game_1") {
			pulsator.bpm = GMain.inGameOneBPM;
		} else if (name == "in_game_2") {
			pulsator.bpm = GMain.inGameTwoBPM;
		} else if (name == "in_game_3") {
			pulsator.bpm = GMain.inGameThreeBPM;
		} else if (name == "in_game_4") {
			pulsator.bpm = GMain.inGameFourBPM;
		} else if (name == "in_game_5") {
			pulsator.bpm = GMain.inGameFiveBPM;
		}
	}

    ///Start
    public override void Start() {
		// Order matters here: the score caps use the current level, the containers are added in
		// draw order, and the HUD starts at scale 0 until a start coroutine tweens it to 1.
		MasterAudio.ChangePlaylistByName("playlist_1");
        pulsator = new WTPulsator(120);
		ChangeBPM();
        GMain.instance.breakoutEnemiesKilled = 0;
        // Same formulas as UpdateMaxScoreVars. For example, at level 0 the coin cap is 2500, and
        // at level 5 EnemyOne's grouped cap is 100 + 5 × 25 = 225.
        GMain.instance.maxScoreCoinBonus = 2500 + (GMain.instance.level * 1000);
        GMain.instance.maxEnemyOneScoreGroup = 100 + (GMain.instance.level * 25);
        GMain.instance.maxEnemyOneScoreBreakout = 200 + (GMain.instance.level * 25);
        GMain.instance.maxEnemyOneScoreSpecial = 250 + (GMain.instance.level * 25);
        GMain.instance.maxEnemyTwoScoreGroup = 200 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyTwoScoreBreakout = 400 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyTwoScoreSpecial = 600 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyThreeScoreGroup = 300 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyThreeScoreBreakout = 600 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyThreeScoreSpecial = 900 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyFourScoreGroup = 600 + (GMain.instance.level * 75);
        GMain.instance.maxEnemyFourScoreBreakout = 1200 + (GMain.instance.level * 75);
        GMain.instance.maxEnemyFourScoreSpecial = 1800 + (GMain.instance.level * 75);
        GMain.instance.maxEnemyFiveScoreGroup = 1500 + (GMain.instance.level * 125);
        GMain.instance.maxEnemyFiveScoreBreakout = 3000 + (GMain.instance.level * 125);
        GMain.instance.maxEnemyFiveScoreSpecial = 3750 + (GMain.instance.level * 125);
        // No touch firing until the first enemy of the wave lands
        // (HandleEnemyActiveAfterLevelSet).
        _disableFire = true;
        // Enemies are drawn in z order, so breakout and boss sprites can overlap correctly.
        _enemyHolder.shouldSortByZ = true;
		_gameScreenHolder.AddChild(_backgroundHolder);
		_gameScreenHolder.AddChild(_playerHolder);
		_gameScreenHolder.AddChild(_enemyHolder);
		_gameScreenHolder.AddChild(_bonusHolder);
		_gameScreenHolder.AddChild(_effectHolder);
		_gameScreenHolder.AddChild(_hudHolder);
		AddChild(_gameScreenHolder);
		_effectHolder.AddChild(fParticleSystem);
		_hudHolder.AddChild(scoreMultiplierParticleSystem);
		_hudHolder.scale = 0f;
		CreateControlHud();
        Go.to(stage, 2f, new TweenConfig().floatProp("alpha", 1f));
        CreatePlayer();
		// When neither tutorial flag is set, the else branch always runs, because tutorial is then
		// false.
		if (GMain.instance.tutorial || GMain.instance.tutorialWindow) {
			GMain.instance.StartCoroutine(TutorialStart());
		} else if (!GMain.instance.tutorial) {
			GMain.instance.StartCoroutine(NonTutorialStart());
		}
	}
	///Add Listeners on Add to Stage
    public override void HandleAddedToStage() {
        Futile.touchManager.AddMultiTouchTarget(this);
        Futile.instance.SignalUpdate += HandleUpdate;
        base.HandleAddedToStage();
    }
	///Remove Listeners on Remove from Stage
    public override void HandleRemovedFromStage() {
        Futile.touchManager.RemoveMultiTouchTarget(this);
        Futile.instance.SignalUpdate -= HandleUpdate;
        base.HandleRemovedFromStage();
    }
    ///Transition to Gameover or Stats Page
    private void HandleSceneTransition(AbstractTween tween) {
        if(GMain.instance.lifeBonusCount <= 0 || !GMain.instance.FullGame()) {
            GMain.instance.GoToPage(GPageType.GameOverPage);
        } else if (_bossTimeLeft <= 0f) {
            GMain.instance.GoToPage(GPageType.GameOverPage);
        } else {
			GMain.instance.GoToPage(GPageType.StatsPage);
		}
        // Removes the endlessly blinking boss score labels, all tagged 55.
        GMain.instance.RemoveTweensWithId(55);
    }
    ///HandleExplodeSpriteComplete - Removes Sprite from Parent
    private static void HandleExplodeSpriteComplete(AbstractTween tween) {
        FSprite sprite = (tween as Tween).target as FSprite;
        sprite.RemoveFromContainer();
    }
    ///HandleCyanLaserComplete - Removes CyanLaser from Parent
    private void HandleCyanLaserComplete(AbstractTween tween) {
        CyanLaser sprite = (tween as Tween).target as CyanLaser;
        sprite.RemoveFromContainer();
        _weapons.Remove(sprite);
    }
    ///HandleExplodeFLabelComplete - Removes FLabel from Parent
    private static void HandleExplodeFLabelComplete(AbstractTween tween) {
        FLabel label = (tween as Tween).target as FLabel;
        label.RemoveFromContainer();
    }
    ///HandleScoreIdentiferComplete - Resets Scale
    private static void HandleScoreIdentiferComplete(AbstractTween tween) {
        FLabel label = (tween as Tween).target as FLabel;
        label.scale = 0.3f;
    }
    ///HandleBreakoutEffectComplete - Removes FLabel from Parent
    private static void HandleBreakoutEffectComplete(AbstractTween tween) {
        FLabel label = (tween as Tween).target as FLabel;
        label.RemoveFromContainer();
    }
    ///HandleMultiplierLabelMoveComplete - Creates Shake Util with new FLabel for effects
    private void HandleMultiplierLabelMoveComplete(AbstractTween tween) {
        float duration = RXRandom.Range(0.35f, 0.75f);
        float angle = RXRandom.Range(3f, 8f);
        ShakeUtil.Go(_gameScreenHolder, duration, angle);
        FLabel label = (tween as Tween).target as FLabel;
        FLabel effectLabel = new FLabel(GMain.instance.font2, label.text);
        effectLabel.x = label.x;
        effectLabel.y = label.y;
        _hudHolder.AddChild(effectLabel);
        Vector2 tPos = effectLabel.GetPosition();
        Go.to(effectLabel, 0.15f, new TweenConfig().floatProp("scale", 4f).floatProp("alpha", 0f).onComplete(HandleMultiplierLabelEffectComplete));
        scoreMultiplierParticleSystem.MoveToFront();
        for (int i = 0; i < _pixelExplosionCount; i++) {
            // Both bounds are 1.35, so every particle in this burst lives exactly 1.35 s.
            pixelOneParticle.lifetime = RXRandom.Range(1.35f, 1.35f);
            pixelOneParticle.x = tPos.x;
            pixelOneParticle.y = tPos.y;
            pixelOneParticle.startColor = GMain.instance.RandomColor(255);
            pixelOneParticle.endColor = Color.clear;
            pixelOneParticle.speedX = RXRandom.Range(-455f, 455f);
            pixelOneParticle.speedY = RXRandom.Range(-455f, 455f);
            pixelOneParticle.endColor = Color.clear;
            pixelOneParticle.startScale = RXRandom.Range(5f, 14f);
            pixelOneParticle.endScale = RXRandom.Range(5f, 14f);
            pixelOneParticle.startRotation = RXRandom.Range(0f, 720f);
            pixelOneParticle.endRotation = RXRandom.Range(720f, 1440f);
            scoreMultiplierParticleSystem.AddParticle(pixelOneParticle);
        }
		ChangeBPM();
        if (scoreMultiplierEffectLabel != null) {
            pulsator.RemoveTargetObject(scoreMultiplierEffectLabel);
        }
		pulsator.AddPulsateProperty(scoreMultiplierEffectLabel, "scale", scoreMultiplierEffectLabel.scale, scoreMultiplierEffectLabel.scale + 0.25f, 1f);
		pulsator.AddPulsateProperty(scoreMultiplierEffectLabel, "rotation", scoreMultiplierEffectLabel.rotation - 5, scoreMultiplierEffectLabel.rotation + 5f, 2f);
    }
    ///Reset Score Multiplier Label
    private void ResetScoreMulitplierLabel() {
        if (scoreMultiplierEffectLabel != null) {
            pulsator.RemoveTargetObject(scoreMultiplierEffectLabel);
            scoreMultiplierEffectLabel.RemoveFromContainer();
            GMain.instance.RemoveTweensWithId(GMain.scoreMutliplierBlinkTweenId);
        }
    }
    ///HandleMultiplierLabelEffectComplete - Removes FLabel from Parent
    private void HandleMultiplierLabelEffectComplete(AbstractTween tween) {
        FLabel label = (tween as Tween).target as FLabel;
        label.RemoveFromContainer();
    }
    ///Pause Enemy Method Made for Boss Enemy Types
    private static void HandleEnemyPause(AbstractTween tween) {
        GSpriteEnemyGameObject enemy = (tween as Tween).target as GSpriteEnemyGameObject;
        if(enemy.GetType() == typeof(EnemyOneBoss)) {
            enemy.isPaused = false;
            enemy.color = GMain.instance.green;
        } else if(enemy.GetType() == typeof(EnemyTwoBoss)) {
            enemy.isPaused = false;
            enemy.color = GMain.instance.aqua;
        } else if(enemy.GetType() == typeof(EnemyThreeBoss)) {
            enemy.isPaused = false;
            enemy.color = GMain.instance.pinkTripper;
        } else if(enemy.GetType() == typeof(EnemyFourBoss)) {
            enemy.isPaused = false;
            enemy.color = GMain.instance.burntOrange;
        } else if(enemy.GetType() == typeof(EnemyFiveBoss)) {
            enemy.isPaused = false;
            enemy.color = GMain.instance.yellowTripper;
        }
        if(!enemy.boss) {enemy.rotation = 0f;}
    }
	/// <summary>
	/// Runs once per enemy when its drop-in tween lands: unpauses and activates it, and re-enables
	/// touch firing. The level label shows the level 1-based; writing it once per enemy gives the
	/// same text each time.
	/// </summary>
	private void HandleEnemyActiveAfterLevelSet(AbstractTween tween) {
		GSpriteEnemyGameObject tEnemy = (tween as Tween).target as GSpriteEnemyGameObject;
		tEnemy.isPaused = false;
		tEnemy.rotation = 0f;
		tEnemy.ActiveChange = true;
		_disableFire = false;
		_level.text = (GMain.instance.level + 1).ToString();
	}
	///Callback for PlayerHit Method to Change Background and Player Back to Original Color
    private static void HandlePlayerReset(AbstractTween tween) {
        FSprite player = (tween as Tween).target as FSprite;
        player.rotation = 0f;
        player.color = new Color(1f, 0.8f, 0f);
        Futile.instance.camera.backgroundColor = Color.black;
    }

    /// <summary>
    /// Static so that context menu buttons can call it without a page reference. It shrinks the
    /// front menu, then CleanUpContextMenu removes it.
    /// </summary>
    public static void HandleContextMenuButtonRelease(FButton button) {
        button.label.scale += 0.2f;
        Go.to(_contextMenu[0], 0.1f, new TweenConfig().floatProp("scale", 0f).onComplete(CleanUpContextMenu));
    }

    /// <summary>
    /// Removes the front menu and advances the tutorial: 0 to 1, 1 to 2, 2 to 3, then 3 to 4, which
    /// also ends the tutorial. Clearing tutorialWait lets TutorialStart run the next segment's
    /// block once.
    /// </summary>
    public static void CleanUpContextMenu(AbstractTween tween) {
        _contextMenu[0].CleanUp();
        _contextMenu[0].RemoveFromContainer();
        _contextMenu.RemoveAt(0);
        if (GMain.instance.tutorialSegement == 0) {
            GMain.instance.tutorialSegement = 1;
            GMain.instance.tutorialWait = false;
        } else if (GMain.instance.tutorialSegement == 1) {
            GMain.instance.tutorialSegement = 2;
            GMain.instance.tutorialWait = false;
        } else if (GMain.instance.tutorialSegement == 2) {
            GMain.instance.tutorialSegement = 3;
            GMain.instance.tutorialWait = false;
        } else if (GMain.instance.tutorialSegement == 3) {
            GMain.instance.tutorialSegement = 4;
            GMain.instance.tutorialWait = false;
            GMain.instance.tutorial = false;
        }
    }

    /// <summary>
    /// Runs when the laser icon has flown to the HUD. The button is only built at that point, so it
    /// appears where the icon lands.
    /// </summary>
    private void HandleWeaponBonusComplete(AbstractTween tween) {
        FSprite sprite = (tween as Tween).target as FSprite;
        sprite.RemoveFromContainer();
        CreateSpecialWeaponButton();
    }
    private void HandleFSpriteComplete(AbstractTween tween) {
        FSprite sprite = (tween as Tween).target as FSprite;
        sprite.RemoveFromContainer();
    }
    private void HandleGSpriteEnemyGameObjectComplete(AbstractTween tween) {
        GSpriteEnemyGameObject enemy = (tween as Tween).target as GSpriteEnemyGameObject;
        enemy.RemoveFromContainer();
        _enemies.Remove(enemy);
    }
	private void HandleFContainerComplete(AbstractTween tween) {
		FContainer container = (tween as Tween).target as FContainer;
		container.RemoveFromContainer();
	}
    private void HandleFLabelComplete(AbstractTween tween) {
        FLabel label = (tween as Tween).target as FLabel;
        label.RemoveFromContainer();
    }
	/// <summary>
	/// Toggles the laser. Selecting it grows the button from 5 to 6, shows the labels at full alpha
	/// and sets the weapon type to CyanLaser, so HandleFire makes no bullets. Deselecting shrinks
	/// it back, dims it and returns to bullets. The gamepad shoulder button calls this too.
	/// </summary>
	private void HandleWeaponButtonPress(FButton button) {
		if(_specialWeaponSelected) {
			button.scale = button.scale - 1f;
			button.sprite.alpha = 0.5f;
			_specialWeaponLabel.alpha = 0.5f;
			_specialWeaponCountLabel.alpha = 0.5f;
			_specialWeaponSelected = false;
			GMain.instance.weaponType = WeaponType.Bullet;
		} else {
			button.scale = button.scale + 1f;
			button.sprite.alpha = 1f;
			_specialWeaponLabel.alpha = 1f;
			_specialWeaponCountLabel.alpha = 1f;
			_specialWeaponSelected = true;
			GMain.instance.weaponType = WeaponType.CyanLaser;
		}
	}
	/// <summary>
	/// Empty, but it stays subscribed to release and release-outside so that the unsubscribe calls
	/// in SpecialWeaponCountChange match the subscribe calls.
	/// </summary>
	private void HandleWeaponButtonRelease(FButton button) {

	}

    /// <summary>
    /// Resets grid state before the next wave is built. It must run before LevelChange, because
    /// CreatePatternEnemy fills _enemyDict with Add, and Dictionary.Add throws on a key that
    /// already exists. The flag fields are written directly so that the breakout loops in their
    /// setters do not run.
    /// </summary>
    private void LevelCleanup() {
        _enemyDict.Clear();
        _enemyPatternBreakout = null;
        _enemyColDone1 = false;
        _enemyColDone2 = false;
        _enemyColDone3 = false;
        _enemyColDone4 = false;
        _enemyColDone5 = false;
        _enemyColDone6 = false;
        _enemyColDone7 = false;
        _enemyColDone8 = false;
        _enemyColDone9 = false;
        _enemyColDone10 = false;
        _enemyColDone11 = false;
    }

    /// <summary>
    /// Same caps as Start, for the new level. For example, at level 9 EnemyFive's grouped cap is
    /// 1500 + 9 × 125 = 2625. It also disables touch firing until the new wave lands.
    /// </summary>
    private void UpdateMaxScoreVars() {
        GMain.instance.maxScoreCoinBonus = 2500 + (GMain.instance.level * 1000);
        GMain.instance.maxEnemyOneScoreGroup = 100 + (GMain.instance.level * 25);
        GMain.instance.maxEnemyOneScoreBreakout = 200 + (GMain.instance.level * 25);
        GMain.instance.maxEnemyOneScoreSpecial = 250 + (GMain.instance.level * 25);
        GMain.instance.maxEnemyTwoScoreGroup = 200 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyTwoScoreBreakout = 400 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyTwoScoreSpecial = 600 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyThreeScoreGroup = 300 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyThreeScoreBreakout = 600 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyThreeScoreSpecial = 900 + (GMain.instance.level * 50);
        GMain.instance.maxEnemyFourScoreGroup = 600 + (GMain.instance.level * 75);
        GMain.instance.maxEnemyFourScoreBreakout = 1200 + (GMain.instance.level * 75);
        GMain.instance.maxEnemyFourScoreSpecial = 1800 + (GMain.instance.level * 75);
        GMain.instance.maxEnemyFiveScoreGroup = 1500 + (GMain.instance.level * 125);
        GMain.instance.maxEnemyFiveScoreBreakout = 3000 + (GMain.instance.level * 125);
        GMain.instance.maxEnemyFiveScoreSpecial = 3750 + (GMain.instance.level * 125);
        _disableFire = true;
    }

	///RepositionPlayer for Tutorial Method
    private void RepositionPlayer() {
       _ready = false;
		Go.to(_player[0], 1f, new TweenConfig().floatProp("x",0f).floatProp("y", -Futile.screen.halfHeight + 50f));
    }
	/// CreateSpecialWeaponButton Method
	private void CreateSpecialWeaponButton() {
		_specialWeapon.sprite.color = GMain.instance.aqua;
		_specialWeapon.sprite.alpha = 0.5f;
		_specialWeapon.scale = 5f;
		_specialWeapon.x = -Futile.screen.halfWidth + 55f + GMain.instance.hudOffsetHorizontal;
		_specialWeapon.y = Futile.screen.halfHeight - 263f - GMain.instance.hudOffsetVertical;
		_specialWeapon.SignalPress += HandleWeaponButtonPress;
		_specialWeapon.SignalRelease += HandleWeaponButtonRelease;
		_specialWeapon.SignalReleaseOutside += HandleWeaponButtonRelease;
        _specialWeaponButtons.Add(_specialWeapon);
		_hudHolder.AddChild(_specialWeapon);
		_specialWeaponLabel.text = "Laser";
		_specialWeaponLabel.anchorX = 0.5f;
		_specialWeaponLabel.anchorY = 1f;
		_specialWeaponLabel.x = -Futile.screen.halfWidth + 130f + GMain.instance.hudOffsetHorizontal;
		_specialWeaponLabel.y = Futile.screen.halfHeight - 235f - GMain.instance.hudOffsetVertical;
		_specialWeaponLabel.scale = 0.3f;
		_specialWeaponLabel.color = Color.white;
		_specialWeaponLabel.alpha = 0.5f;
		_hudHolder.AddChild(_specialWeaponLabel);
		_specialWeaponCountLabel.text = _specialWeaponCount.ToString();
		_specialWeaponCountLabel.anchorX = 0.5f;
		_specialWeaponCountLabel.anchorY = 1f;
		_specialWeaponCountLabel.x = -Futile.screen.halfWidth + 130f + GMain.instance.hudOffsetHorizontal;
		_specialWeaponCountLabel.y = Futile.screen.halfHeight - 260f - GMain.instance.hudOffsetVertical;
		_specialWeaponCountLabel.scale = 0.55f;
		_specialWeaponCountLabel.color = GMain.instance.yellow;
		_specialWeaponCountLabel.alpha = 0.5f;
		_hudHolder.AddChild(_specialWeaponCountLabel);
		_lOneButton.anchorX = 0.5f;
		_lOneButton.anchorY = 1f;
		_lOneButton.x = -Futile.screen.halfWidth + 50f + GMain.instance.hudOffsetHorizontal;
		_lOneButton.y = Futile.screen.halfHeight - 305f - GMain.instance.hudOffsetVertical;
		_lOneButton.scale = 0.3f;
		_hudHolder.AddChild(_lOneButton);
		_lOneButtonLabel.text = "Enable";
		_lOneButtonLabel.scale = 0.3f;
		_lOneButtonLabel.color = GMain.instance.gray;
		_lOneButtonLabel.x = -Futile.screen.halfWidth + 130f + GMain.instance.hudOffsetHorizontal;
		_lOneButtonLabel.y = Futile.screen.halfHeight - 330f - GMain.instance.hudOffsetVertical;
		_specialWeaponLabel.anchorX = 0.5f;
		_specialWeaponLabel.anchorY = 1f;
		_hudHolder.AddChild(_lOneButtonLabel);
	}
    ///CreateControlHud Method
    private void CreateControlHud() {
        // Centred at -halfWidth + offset/2 with width offset, so the left panel spans exactly from
        // the screen edge to -halfWidth + gameScreenOffset. The right panel mirrors it.
        FSprite leftHudRect = CyroToHelpers.CreateRectFSprite(-Futile.screen.halfWidth + GMain.instance.gameScreenOffset / 2, 0, 0.5f, 0.5f, GMain.instance.gameScreenOffset, Futile.screen.height, GMain.instance.hudRectColor, 1f);
        _hudHolder.AddChild(leftHudRect);
		FSprite leftHudRectGrayLine = CyroToHelpers.CreateRectFSprite(-Futile.screen.halfWidth + GMain.instance.gameScreenOffset - 2, 0, 0.5f, 0.5f, 4f, Futile.screen.height, GMain.instance.gray, 1f);
		_hudHolder.AddChild(leftHudRectGrayLine);
		FSprite rightHudRect = CyroToHelpers.CreateRectFSprite(Futile.screen.halfWidth - GMain.instance.gameScreenOffset / 2, 0, 0.5f, 0.5f, GMain.instance.gameScreenOffset, Futile.screen.height, GMain.instance.hudRectColor, 1f);
		_hudHolder.AddChild(rightHudRect);
		FSprite rightHudRectGrayLine = CyroToHelpers.CreateRectFSprite(Futile.screen.halfWidth - GMain.instance.gameScreenOffset + 2, 0, 0.5f, 0.5f, 4f, Futile.screen.height, GMain.instance.gray, 1f);
		_hudHolder.AddChild(rightHudRectGrayLine);
		FContainer leftBackgroundHud = CyroToHelpers.CreateStrokedRect(-Futile.screen.halfWidth + (11f + GMain.instance.hudOffsetHorizontal), (Futile.screen.halfHeight - (5f + GMain.instance.hudOffsetVertical)), "left", "top", 175f, 208f, Color.black, 1f, 1f, GMain.instance.gray, 1f);
		_hudHolder.AddChild(leftBackgroundHud);
        _scoreLabel.text = "Score";
        _scoreLabel.anchorX = 0.5f;
        _scoreLabel.anchorY = 1f;
        _scoreLabel.x = -Futile.screen.halfWidth + 100f + GMain.instance.hudOffsetHorizontal;
        _scoreLabel.y = Futile.screen.halfHeight - 10f - GMain.instance.hudOffsetVertical;
        _scoreLabel.scale = 0.35f;
        _scoreLabel.color = Color.white;
        _hudHolder.AddChild(_scoreLabel);
        _score.text = GMain.instance.score.ToString();
        _score.anchorX = 0.5f;
        _score.anchorY = 1f;
        _score.x = -Futile.screen.halfWidth + 100f + GMain.instance.hudOffsetHorizontal;
        _score.y = Futile.screen.halfHeight - 30f - GMain.instance.hudOffsetVertical;
        _score.scale = 0.3f;
        _score.color = GMain.instance.yellow;
        _hudHolder.AddChild(_score);
        _shotAccuracyLabel.text = "accuracy";
        _shotAccuracyLabel.anchorX = 0.5f;
        _shotAccuracyLabel.anchorY = 1f;
        _shotAccuracyLabel.x = -Futile.screen.halfWidth + 100f + GMain.instance.hudOffsetHorizontal;
        _shotAccuracyLabel.y = Futile.screen.halfHeight - 60f - GMain.instance.hudOffsetVertical;
        _shotAccuracyLabel.scale = 0.35f;
        _shotAccuracyLabel.color = Color.white;
        _hudHolder.AddChild(_shotAccuracyLabel);
        // Accuracy is shown truncated here; UpdateAccuracyLabel later shows it rounded.
        _shotAccuracy.text = ((int)GMain.instance.shotAccuracy).ToString();
        _shotAccuracy.anchorX = 0.5f;
        _shotAccuracy.anchorY = 1f;
        _shotAccuracy.x = -Futile.screen.halfWidth + 100f + GMain.instance.hudOffsetHorizontal;
        _shotAccuracy.y = Futile.screen.halfHeight - 80f - GMain.instance.hudOffsetVertical;
        _shotAccuracy.scale = 0.3f;
        _shotAccuracy.color = GMain.instance.yellow;
        _hudHolder.AddChild(_shotAccuracy);
        _levelLabel.text = "level";
        _levelLabel.anchorX = 0.5f;
        _levelLabel.anchorY = 1f;
        _levelLabel.x = -Futile.screen.halfWidth + 100f + GMain.instance.hudOffsetHorizontal;
        _levelLabel.y = Futile.screen.halfHeight - 110f - GMain.instance.hudOffsetVertical;
        _levelLabel.scale = 0.35f;
        _levelLabel.color = Color.white;
        _hudHolder.AddChild(_levelLabel);
        // GMain.instance.level is 0-based, so level 0 shows as 1.
        _level.text = (GMain.instance.level + 1).ToString();
        _level.anchorX = 0.5f;
        _level.anchorY = 1f;
        _level.x = -Futile.screen.halfWidth + 100f + GMain.instance.hudOffsetHorizontal;
        _level.y = Futile.screen.halfHeight - 130f - GMain.instance.hudOffsetVertical;
        _level.scale = 0.3f;
        _level.color = GMain.instance.yellow;
        _hudHolder.AddChild(_level);
		_lifeLabel.text = "Life";
        _lifeLabel.anchorX = 0.5f;
        _lifeLabel.anchorY = 1f;
        _lifeLabel.x = -Futile.screen.halfWidth + 100f + GMain.instance.hudOffsetHorizontal;
		_lifeLabel.y = Futile.screen.halfHeight - 160f - GMain.instance.hudOffsetVertical;
        _lifeLabel.scale = 0.35f;
		_lifeLabel.color = Color.white;
        _hudHolder.AddChild(_lifeLabel);
        // Creates the 5 starting life icons. Each call moves _currentLifeHudPosX right, so the
        // icons line up left to right.
        for (int i = 0, n = 5; i < n; i++) {
            CreateLifeHudHealth(_currentLifeHudPosX, Futile.screen.halfHeight - 195f);
        }
		// Laser frame, hidden at alpha 0 until a laser pickup fades it in.
		_specialWeaponButtonRect = CyroToHelpers.CreateStrokedRect(-Futile.screen.halfWidth + (11f + GMain.instance.hudOffsetHorizontal), (Futile.screen.halfHeight - (220f + GMain.instance.hudOffsetVertical)), "left", "top", 175f, 85f, Color.black, 1f, 1f, GMain.instance.gray, 1f);
		_specialWeaponButtonRect.alpha = 0f;
		_hudHolder.AddChild(_specialWeaponButtonRect);
		FContainer rightBackgroundHud = CyroToHelpers.CreateStrokedRect(Futile.screen.halfWidth - (11f + GMain.instance.hudOffsetHorizontal), (Futile.screen.halfHeight - (5f + GMain.instance.hudOffsetVertical)), "right", "top", 175f, 260f, Color.black, 1f, 1f, GMain.instance.gray, 1f);
		_hudHolder.AddChild(rightBackgroundHud);
		_enemyLabel.text = "Enemy List";
		_enemyLabel.anchorX = 0.5f;
		_enemyLabel.anchorY = 1f;
		_enemyLabel.x = Futile.screen.halfWidth - 100f - GMain.instance.hudOffsetHorizontal;
		_enemyLabel.y = Futile.screen.halfHeight - 10f - GMain.instance.hudOffsetVertical;
		_enemyLabel.scale = 0.35f;
		_enemyLabel.color = Color.white;
		_hudHolder.AddChild(_enemyLabel);
        _enemyOneIconBackgroundRect = CyroToHelpers.CreateRect(Futile.screen.halfWidth - (175f + GMain.instance.hudOffsetHorizontal), Futile.screen.halfHeight - (75f + GMain.instance.hudOffsetVertical), 0f, 0f, 150f, 40f, GMain.instance.gray, 0.55f);
        _hudHolder.AddChild(_enemyOneIconBackgroundRect);
		_enemyOneIcon = new EnemyOne();
		// Level 9 is EnemyOne's boss level, so from level 10 onward this type is shown as
		// eliminated. The other rows use 19, 29, 39 and 49 the same way.
		if (GMain.instance.level > 9) {
			_enemyOneIcon.eliminated = true;
		}
		_enemyOneIcon.isIcon = true;
		_enemyOneIcon.anchorX = 0f;
		_enemyOneIcon.alpha = 0.2f;
		_enemyOneIcon.x = Futile.screen.halfWidth - 165f - GMain.instance.hudOffsetHorizontal;
		_enemyOneIcon.y = Futile.screen.halfHeight - 55f - GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild(_enemyOneIcon);
		_enemyOneScoreInfo.anchorX = 0f;
		_enemyOneScoreInfo.scale = 0.3f;
		_enemyOneScoreInfo.x = Futile.screen.halfWidth - 125f - GMain.instance.hudOffsetHorizontal;
		_enemyOneScoreInfo.y = Futile.screen.halfHeight - 55f - GMain.instance.hudOffsetVertical;
		if (GMain.instance.level > 9) {
			_enemyOneScoreInfo.text = "DEAD";
			_enemyOneScoreInfo.alpha = 0.5f;
			_enemyOneScoreInfo.color = GMain.instance.red;
		} else {
			_enemyOneScoreInfo.color = GMain.instance.yellow;
		}
		_hudHolder.AddChild(_enemyOneScoreInfo);
        _enemyTwoIconBackgroundRect = CyroToHelpers.CreateRect(Futile.screen.halfWidth - (175f + GMain.instance.hudOffsetHorizontal), Futile.screen.halfHeight - (120f + GMain.instance.hudOffsetVertical), 0f, 0f, 150f, 40f, GMain.instance.gray, 0.45f);
        _hudHolder.AddChild(_enemyTwoIconBackgroundRect);
		_enemyTwoIcon = new EnemyTwo();
		if (GMain.instance.level > 19) {
			_enemyTwoIcon.eliminated = true;
		}
		_enemyTwoIcon.isIcon = true;
		_enemyTwoIcon.anchorX = 0f;
		_enemyTwoIcon.alpha = 0.2f;
		_enemyTwoIcon.x = Futile.screen.halfWidth - 165f - GMain.instance.hudOffsetHorizontal;
		_enemyTwoIcon.y = Futile.screen.halfHeight - 100f - GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild(_enemyTwoIcon);
		_enemyTwoScoreInfo.anchorX = 0f;
		_enemyTwoScoreInfo.scale = 0.3f;
		_enemyTwoScoreInfo.x = Futile.screen.halfWidth - 125f - GMain.instance.hudOffsetHorizontal;
		_enemyTwoScoreInfo.y = Futile.screen.halfHeight - 100f - GMain.instance.hudOffsetVertical;
		if (GMain.instance.level > 19) {
			_enemyTwoScoreInfo.text = "DEAD";
			_enemyTwoScoreInfo.alpha = 0.5f;
			_enemyTwoScoreInfo.color = GMain.instance.red;
		} else {
			_enemyTwoScoreInfo.color = GMain.instance.yellow;
		}
		_hudHolder.AddChild(_enemyTwoScoreInfo);
        _enemyThreeIconBackgroundRect = CyroToHelpers.CreateRect(Futile.screen.halfWidth - (175f + GMain.instance.hudOffsetHorizontal), Futile.screen.halfHeight - (165f + GMain.instance.hudOffsetVertical), 0f, 0f, 150f, 40f, GMain.instance.gray, 0.35f);
        _hudHolder.AddChild(_enemyThreeIconBackgroundRect);
		_enemyThreeIcon = new EnemyThree();
		if (GMain.instance.level > 29) {
			_enemyThreeIcon.eliminated = true;
		}
		_enemyThreeIcon.isIcon = true;
		_enemyThreeIcon.anchorX = 0f;
		_enemyThreeIcon.alpha = 0.2f;
		_enemyThreeIcon.x = Futile.screen.halfWidth - 165f - GMain.instance.hudOffsetHorizontal;
		_enemyThreeIcon.y = Futile.screen.halfHeight - 145f - GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild(_enemyThreeIcon);
		_enemyThreeScoreInfo.anchorX = 0f;
		_enemyThreeScoreInfo.scale = 0.3f;
		_enemyThreeScoreInfo.x = Futile.screen.halfWidth - 125f - GMain.instance.hudOffsetHorizontal;
		_enemyThreeScoreInfo.y = Futile.screen.halfHeight - 145f - GMain.instance.hudOffsetVertical;
		if (GMain.instance.level > 29) {
			_enemyThreeScoreInfo.text = "DEAD";
			_enemyThreeScoreInfo.alpha = 0.5f;
			_enemyThreeScoreInfo.color = GMain.instance.red;
		} else {
			_enemyThreeScoreInfo.color = GMain.instance.yellow;
		}
		_hudHolder.AddChild(_enemyThreeScoreInfo);
        _enemyFourIconBackgroundRect = CyroToHelpers.CreateRect(Futile.screen.halfWidth - (175f + GMain.instance.hudOffsetHorizontal), Futile.screen.halfHeight - (210f + GMain.instance.hudOffsetVertical), 0f, 0f, 150f, 40f, GMain.instance.gray, 0.25f);
        _hudHolder.AddChild(_enemyFourIconBackgroundRect);
		_enemyFourIcon = new EnemyFour();
		if (GMain.instance.level > 39) {
			_enemyFourIcon.eliminated = true;
		}
		_enemyFourIcon.isIcon = true;
		_enemyFourIcon.anchorX = 0f;
		_enemyFourIcon.alpha = 0.2f;
		_enemyFourIcon.x = Futile.screen.halfWidth - 165f - GMain.instance.hudOffsetHorizontal;
		_enemyFourIcon.y = Futile.screen.halfHeight - 190f - GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild(_enemyFourIcon);
		_enemyFourScoreInfo.anchorX = 0f;
		_enemyFourScoreInfo.scale = 0.3f;
		_enemyFourScoreInfo.x = Futile.screen.halfWidth - 125f - GMain.instance.hudOffsetHorizontal;
		_enemyFourScoreInfo.y = Futile.screen.halfHeight - 190f - GMain.instance.hudOffsetVertical;
		if (GMain.instance.level > 39) {
			_enemyFourScoreInfo.text = "DEAD";
			_enemyFourScoreInfo.alpha = 0.5f;
			_enemyFourScoreInfo.color = GMain.instance.red;
		} else {
			_enemyFourScoreInfo.color = GMain.instance.yellow;
		}
		_hudHolder.AddChild(_enemyFourScoreInfo);
        _enemyFiveIconBackgroundRect = CyroToHelpers.CreateRect(Futile.screen.halfWidth - (175f + GMain.instance.hudOffsetHorizontal), Futile.screen.halfHeight - (255f + GMain.instance.hudOffsetVertical), 0f, 0f, 150f, 40f, GMain.instance.gray, 0.15f);
        _hudHolder.AddChild(_enemyFiveIconBackgroundRect);
		_enemyFiveIcon = new EnemyFive();
		if (GMain.instance.level > 49) {
			_enemyFiveIcon.eliminated = true;
		}
		_enemyFiveIcon.isIcon = true;
		_enemyFiveIcon.anchorX = 0f;
		_enemyFiveIcon.alpha = 0.2f;
		_enemyFiveIcon.x = Futile.screen.halfWidth - 165f - GMain.instance.hudOffsetHorizontal;
		_enemyFiveIcon.y = Futile.screen.halfHeight - 235f - GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild(_enemyFiveIcon);
		_enemyFiveScoreInfo.anchorX = 0f;
		_enemyFiveScoreInfo.scale = 0.3f;
		_enemyFiveScoreInfo.x = Futile.screen.halfWidth - 125f - GMain.instance.hudOffsetHorizontal;
		_enemyFiveScoreInfo.y = Futile.screen.halfHeight - 235f - GMain.instance.hudOffsetVertical;
		if (GMain.instance.level > 49) {
			_enemyFiveScoreInfo.text = "DEAD";
			_enemyFiveScoreInfo.alpha = 0.5f;
			_enemyFiveScoreInfo.color = GMain.instance.red;
		} else {
			_enemyFiveScoreInfo.color = GMain.instance.yellow;
		}
		_hudHolder.AddChild(_enemyFiveScoreInfo);
        // HandleOuya polls this handler at the start of every HandleUpdate.
        _cInputHandler = new InputHandlerPattern();
        _cInputHandler.Start();
        _moveLabel.scale = 0.3f;
        _moveLabel.anchorX = 0;
        _moveLabel.alpha = 0.75f;
        _moveLabel.color = GMain.instance.gray;
        _moveLabel.x = Futile.screen.halfWidth - 85f - GMain.instance.hudOffsetHorizontal;
        _moveLabel.y = (-Futile.screen.halfHeight) + 85f + GMain.instance.hudOffsetVertical;
        _hudHolder.AddChild(_moveLabel);
		_ouya_LS_LEFT = new FSprite ("OUYA_LS_LEFT");
		_ouya_LS_LEFT.scale = 0.35f;
		_ouya_LS_LEFT.alpha = 0.75f;
		_ouya_LS_LEFT.x = Futile.screen.halfWidth - 150f - GMain.instance.hudOffsetHorizontal;
		_ouya_LS_LEFT.y = (-Futile.screen.halfHeight) + 85f + GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild (_ouya_LS_LEFT);
		_ouya_LS_RIGHT = new FSprite ("OUYA_LS_RIGHT");
		_ouya_LS_RIGHT.scale = 0.35f;
		_ouya_LS_RIGHT.alpha = 0.75f;
		_ouya_LS_RIGHT.x = Futile.screen.halfWidth - 110f - GMain.instance.hudOffsetHorizontal;
		_ouya_LS_RIGHT.y = (-Futile.screen.halfHeight) + 85f + GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild (_ouya_LS_RIGHT);
		_fireLabel.scale = 0.3f;
		_fireLabel.anchorX = 0;
		_fireLabel.alpha = 0.75f;
		_fireLabel.color = GMain.instance.gray;
		_fireLabel.x = Futile.screen.halfWidth - 85f - GMain.instance.hudOffsetHorizontal;
		_fireLabel.y = (-Futile.screen.halfHeight) + 50f + GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild(_fireLabel);
		_ouya_O = new FSprite ("OUYA_O");
		_ouya_O.scale = 0.3f;
		_ouya_O.anchorX = 1;
		_ouya_O.alpha = 0.75f;
		_ouya_O.x = Futile.screen.halfWidth - 85f - GMain.instance.hudOffsetHorizontal;
		_ouya_O.y = (-Futile.screen.halfHeight) + 50f + GMain.instance.hudOffsetVertical;
		_hudHolder.AddChild (_ouya_O);
    }

	/// DimAndClearEnemyInfo Method
	private void DimAndClearEnemyInfo() {
		_enemyOneIcon.alpha = 0.2f;
		_enemyOneScoreInfo.text = string.Empty;
		_enemyTwoIcon.alpha = 0.2f;
        _enemyTwoScoreInfo.text = string.Empty;
        _enemyThreeIcon.alpha = 0.2f;
        _enemyThreeScoreInfo.text = string.Empty;
        _enemyFourIcon.alpha = 0.2f;
        _enemyFourScoreInfo.text = string.Empty;
        _enemyFiveIcon.alpha = 0.2f;
        _enemyFiveScoreInfo.text = string.Empty;
	}
    ///UpdateBossInfoHudLife for boss enemy health update
    private void UpdateBossInfoHudLife(int enemyType, int killCount) {
        switch(enemyType) {
            case 1:
                if (killCount < 35) {
                    _bossLifeIndicatorRect.color = GMain.instance.red;
                }
                _bossLifeIndicatorRect.width = killCount * 1.6f;
                // Passes one hit's worth of bar width, so the flying end pieces match the amount
                // lost.
                CreateBossEnemyLifeHudEffect(_bossLifeIndicatorRect, 1.6f);
                break;
            case 2:
                if (killCount < 65) {
                    _bossLifeIndicatorRect.color = GMain.instance.red;
                }
                _bossLifeIndicatorRect.width = killCount * 0.8f;
                CreateBossEnemyLifeHudEffect(_bossLifeIndicatorRect, 0.8f);
                break;
            case 3:
                if (killCount < 85) {
                    _bossLifeIndicatorRect.color = GMain.instance.red;
                }
                _bossLifeIndicatorRect.width = killCount * 0.64f;
                CreateBossEnemyLifeHudEffect(_bossLifeIndicatorRect, 0.64f);
                break;
            case 4:
                if (killCount < 85) {
                    _bossLifeIndicatorRect.color = GMain.instance.red;
                }
                _bossLifeIndicatorRect.width = killCount * 0.64f;
                CreateBossEnemyLifeHudEffect(_bossLifeIndicatorRect, 0.64f);
                break;
            case 5:
                if (killCount < 110) {
                    _bossLifeIndicatorRect.color = GMain.instance.red;
                }
                _bossLifeIndicatorRect.width = killCount * 0.5f;
                CreateBossEnemyLifeHudEffect(_bossLifeIndicatorRect, 0.5f);
                break;
        }
        // Tweens the HUD scale to 1, which leaves it unchanged when the HUD is already at full
        // size.
        Go.to(_hudHolder, 1f, new TweenConfig().floatProp("scale", 1f).setEaseType(EaseType.BackIn));
    }
    ///CreateBossInfoHud
    private void CreateBossInfoHud(int enemyType) {
        DimAndClearEnemyInfo();
        _bossBackgroundHudRect = CyroToHelpers.CreateStrokedRect(Futile.screen.halfWidth - (11f + GMain.instance.hudOffsetHorizontal), Futile.screen.halfHeight - (275f + GMain.instance.hudOffsetVertical), "right", "top", 175f, 175f, Color.black, 1f, 1f, GMain.instance.gray, 1f);
		_bossBackgroundHudRect.alpha = 0f;
        _hudHolder.AddChild(_bossBackgroundHudRect);
        switch (enemyType) {
            case 1:
                _bossLabel.text = "XENOMORPH";
                break;
            case 2:
                _bossLabel.text = "ZANDOR";
                break;
            case 3:
                _bossLabel.text = "ZUEXUEZ";
                break;
            case 4:
                _bossLabel.text = "TROPENSTAL";
                break;
            case 5:
                _bossLabel.text = "MAXIMUS";
                break;
        }
        _bossLabel.anchorX = 0.5f;
        _bossLabel.anchorY = 1f;
        _bossLabel.x = Futile.screen.halfWidth + 300;
        _bossLabel.y = Futile.screen.halfHeight - 280f - GMain.instance.hudOffsetVertical;
        _bossLabel.scale = 0.35f;
        _bossLabel.color = Color.white;
        _hudHolder.AddChild(_bossLabel);
        _bossTime.anchorX = 0.5f;
        _bossTime.anchorY = 1f;
        _bossTime.scale = 0.35f;
        _bossTime.x = Futile.screen.halfWidth + 300;
        _bossTime.y = Futile.screen.halfHeight - 410f - GMain.instance.hudOffsetVertical;
        _bossTime.color = GMain.instance.yellow;
        _hudHolder.AddChild(_bossTime);
        switch (enemyType) {
            case 1:
                _bossLifeIndicatorRect = CyroToHelpers.CreateRectFSprite(Futile.screen.halfWidth + 300f, Futile.screen.halfHeight - (315f + GMain.instance.hudOffsetVertical), 0.5f, 0.5f, 160f, 15f, GMain.instance.green, 1f);
                _hudHolder.AddChild(_bossLifeIndicatorRect);
                _enemyOneBossIcon = new EnemyOne();
                _enemyOneBossIcon.isIcon = true;
                _enemyOneBossIcon.anchorX = 0f;
                _enemyOneBossIcon.alpha = 1f;
                _enemyOneBossIcon.scale = 6f;
                _enemyOneBossIcon.x = Futile.screen.halfWidth + 300;
                _enemyOneBossIcon.y = Futile.screen.halfHeight - 365f - GMain.instance.hudOffsetVertical;
                _hudHolder.AddChild(_enemyOneBossIcon);
                _bossTimeLeft = 90f;
                // Type 1 shows the raw number and the other types use "0.00". HandleUpdate
                // rewrites the label as mm:ss every frame anyway.
                _bossTime.text = _bossTimeLeft.ToString();
                Go.to(_enemyOneBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - (138f + GMain.instance.hudOffsetHorizontal)).setEaseType(EaseType.BounceOut));
                break;
            case 2:
                _bossLifeIndicatorRect = CyroToHelpers.CreateRectFSprite(Futile.screen.halfWidth + 300f, Futile.screen.halfHeight - (315f + GMain.instance.hudOffsetVertical), 0.5f, 0.5f, 160f, 15f, GMain.instance.aqua, 1f);
                _hudHolder.AddChild(_bossLifeIndicatorRect);
                _enemyTwoBossIcon = new EnemyTwo();
                _enemyTwoBossIcon.isIcon = true;
                _enemyTwoBossIcon.anchorX = 0f;
                _enemyTwoBossIcon.alpha = 1f;
                _enemyTwoBossIcon.scale = 6f;
                _enemyTwoBossIcon.x = Futile.screen.halfWidth + 300f;
                _enemyTwoBossIcon.y = Futile.screen.halfHeight - 365f - GMain.instance.hudOffsetVertical;
                _hudHolder.AddChild(_enemyTwoBossIcon);
                _bossTimeLeft = 180f;
                _bossTime.text = _bossTimeLeft.ToString("0.00");
                Go.to(_enemyTwoBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - (138f + GMain.instance.hudOffsetHorizontal)).setEaseType(EaseType.BounceOut));
                break;
            case 3:
                _bossLifeIndicatorRect = CyroToHelpers.CreateRectFSprite(Futile.screen.halfWidth + 300f, Futile.screen.halfHeight - (315f + GMain.instance.hudOffsetVertical), 0.5f, 0.5f, 160f, 15f, GMain.instance.pinkTripper, 1f);
                _hudHolder.AddChild(_bossLifeIndicatorRect);
                _enemyThreeBossIcon = new EnemyThree();
                _enemyThreeBossIcon.isIcon = true;
                _enemyThreeBossIcon.anchorX = 0f;
                _enemyThreeBossIcon.alpha = 1f;
                _enemyThreeBossIcon.scale = 6f;
                _enemyThreeBossIcon.x = Futile.screen.halfWidth + 300f;
                _enemyThreeBossIcon.y = Futile.screen.halfHeight - 365f - GMain.instance.hudOffsetVertical;
                _hudHolder.AddChild(_enemyThreeBossIcon);
                _bossTimeLeft = 240f;
                _bossTime.text = _bossTimeLeft.ToString("0.00");
                Go.to(_enemyThreeBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - (138f + GMain.instance.hudOffsetHorizontal)).setEaseType(EaseType.BounceOut));
                break;
            case 4:
                _bossLifeIndicatorRect = CyroToHelpers.CreateRectFSprite(Futile.screen.halfWidth + 300f, Futile.screen.halfHeight - (315f + GMain.instance.hudOffsetVertical), 0.5f, 0.5f, 160f, 15f, GMain.instance.burntOrange, 1f);
                _hudHolder.AddChild(_bossLifeIndicatorRect);
                _enemyFourBossIcon = new EnemyFour();
                _enemyFourBossIcon.isIcon = true;
                _enemyFourBossIcon.anchorX = 0f;
                _enemyFourBossIcon.alpha = 1f;
                _enemyFourBossIcon.scale = 6f;
                _enemyFourBossIcon.x = Futile.screen.halfWidth + 300f;
                _enemyFourBossIcon.y = Futile.screen.halfHeight - 365f - GMain.instance.hudOffsetVertical;
                _hudHolder.AddChild(_enemyFourBossIcon);
                _bossTimeLeft = 320f;
                _bossTime.text = _bossTimeLeft.ToString("0.00");
                Go.to(_enemyFourBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - (138f + GMain.instance.hudOffsetHorizontal)).setEaseType(EaseType.BounceOut));
                break;
            case 5:
                _bossLifeIndicatorRect = CyroToHelpers.CreateRectFSprite(Futile.screen.halfWidth + 300f, Futile.screen.halfHeight - (315f + GMain.instance.hudOffsetVertical), 0.5f, 0.5f, 160f, 15f, GMain.instance.yellowTripper, 1f);
                _hudHolder.AddChild(_bossLifeIndicatorRect);
                _enemyFiveBossIcon = new EnemyFive();
                _enemyFiveBossIcon.isIcon = true;
                _enemyFiveBossIcon.anchorX = 0f;
                _enemyFiveBossIcon.alpha = 1f;
                _enemyFiveBossIcon.scale = 6f;
                _enemyFiveBossIcon.x = Futile.screen.halfWidth + 300f;
                _enemyFiveBossIcon.y = Futile.screen.halfHeight - 365f - GMain.instance.hudOffsetVertical;
                _hudHolder.AddChild(_enemyFiveBossIcon);
                _bossTimeLeft = 400f;
                _bossTime.text = _bossTimeLeft.ToString("0.00");
                Go.to(_enemyFiveBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - (138f + GMain.instance.hudOffsetHorizontal)).setEaseType(EaseType.BounceOut));
                break;
        }
        Go.to(_bossBackgroundHudRect, 0.3f, new TweenConfig().floatProp("alpha", 1f));
        Go.to(_bossLabel, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - (100f + GMain.instance.hudOffsetHorizontal)).setEaseType(EaseType.BounceOut));
        Go.to(_bossTime, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - (100f + GMain.instance.hudOffsetHorizontal)).setEaseType(EaseType.BounceOut));
        Go.to(_bossLifeIndicatorRect, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - (100f + GMain.instance.hudOffsetHorizontal)).setEaseType(EaseType.BounceOut));
	}
    ///RemoveBossHudInfo
    private void RemoveBossHudInfo(int enemyType) {
		Go.to(_bossBackgroundHudRect, 0.3f, new TweenConfig().floatProp("alpha", 0f).onComplete(HandleFContainerComplete));
        Go.to(_bossLabel, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 300f).setEaseType(EaseType.BounceOut).onComplete(HandleFLabelComplete));
		Go.to(_bossLifeIndicatorRect, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 300f).setEaseType(EaseType.BounceOut).onComplete(HandleFSpriteComplete));
		Go.to(_bossTime, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 300f).setEaseType(EaseType.BounceOut));
        switch (enemyType) {
            case 1:
                Go.to(_enemyOneBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 300f).setEaseType(EaseType.BounceOut).onComplete(HandleExplodeSpriteComplete));
                break;
            case 2:
                Go.to(_enemyTwoBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 300f).setEaseType(EaseType.BounceOut).onComplete(HandleExplodeSpriteComplete));
                break;
            case 3:
                Go.to(_enemyThreeBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 300f).setEaseType(EaseType.BounceOut).onComplete(HandleExplodeSpriteComplete));
                break;
            case 4:
                Go.to(_enemyFourBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 300f).setEaseType(EaseType.BounceOut).onComplete(HandleExplodeSpriteComplete));
                break;
            case 5:
                Go.to(_enemyFiveBossIcon, 0.5f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 300f).setEaseType(EaseType.BounceOut).onComplete(HandleExplodeSpriteComplete));
                break;
        }
    }

	/// <summary>
	/// Called after each non-boss kill. The effect plays only when the computed multiplier compares
	/// equal to one of these float literals. A streak that falls between tenths, such as 15 (1.15),
	/// matches none of them, and values above 5 never match.
	/// </summary>
	private void CheckMultiplierEffect() {
		if(multiplierValue == 1.1f) {ScoreMultiplierEffect(1.1f);		} else 
		if(multiplierValue == 1.2f) {ScoreMultiplierEffect(1.2f);		} else 
		if(multiplierValue == 1.3f) {ScoreMultiplierEffect(1.3f);		} else 
		if(multiplierValue == 1.4f) {ScoreMultiplierEffect(1.4f);		} else 
		if(multiplierValue == 1.5f) {ScoreMultiplierEffect(1.5f);		} else 
		if(multiplierValue == 1.6f) {ScoreMultiplierEffect(1.6f);		} else 
		if(multiplierValue == 1.7f) {ScoreMultiplierEffect(1.7f);		} else 
		if(multiplierValue == 1.8f) {ScoreMultiplierEffect(1.8f);		} else 
		if(multiplierValue == 1.9f) {ScoreMultiplierEffect(1.9f);		} else 
		if(multiplierValue == 2f) {ScoreMultiplierEffect(2f);		} else 
		if(multiplierValue == 2.1f) {ScoreMultiplierEffect(2.1f);		} else 
		if(multiplierValue == 2.2f) {ScoreMultiplierEffect(2.2f);		} else 
		if(multiplierValue == 2.3f) {ScoreMultiplierEffect(2.3f);		} else 
		if(multiplierValue == 2.4f) {ScoreMultiplierEffect(2.4f);		} else 
		if(multiplierValue == 2.5f) {ScoreMultiplierEffect(2.5f);		} else 
		if(multiplierValue == 2.6f) {ScoreMultiplierEffect(2.6f);		} else 
		if(multiplierValue == 2.7f) {ScoreMultiplierEffect(2.7f);		} else 
		if(multiplierValue == 2.8f) {ScoreMultiplierEffect(2.8f);		} else 
		if(multiplierValue == 2.9f) {ScoreMultiplierEffect(2.9f);		} else 
		if(multiplierValue == 3f) {ScoreMultiplierEffect(3f);		} else 
		if(multiplierValue == 3.1f) {ScoreMultiplierEffect(3.1f);		} else 
		if(multiplierValue == 3.2f) {ScoreMultiplierEffect(3.2f);		} else 
		if(multiplierValue == 3.3f) {ScoreMultiplierEffect(3.3f);		} else 
		if(multiplierValue == 3.4f) {ScoreMultiplierEffect(3.4f);		} else 
		if(multiplierValue == 3.5f) {ScoreMultiplierEffect(3.5f);		} else 
		if(multiplierValue == 3.6f) {ScoreMultiplierEffect(3.6f);		} else 
		if(multiplierValue == 3.7f) {ScoreMultiplierEffect(3.7f);		} else 
		if(multiplierValue == 3.8f) {ScoreMultiplierEffect(3.8f);		} else 
		if(multiplierValue == 3.9f) {ScoreMultiplierEffect(3.9f);		} else 
		if(multiplierValue == 4f) {ScoreMultiplierEffect(4f);		} else 
		if(multiplierValue == 4.1f) {ScoreMultiplierEffect(4.1f);		} else 
		if(multiplierValue == 4.2f) {ScoreMultiplierEffect(4.2f);		} else 
		if(multiplierValue == 4.3f) {ScoreMultiplierEffect(4.3f);		} else 
		if(multiplierValue == 4.4f) {ScoreMultiplierEffect(4.4f);		} else 
		if(multiplierValue == 4.5f) {ScoreMultiplierEffect(4.5f);		} else 
		if(multiplierValue == 4.6f) {ScoreMultiplierEffect(4.6f);		} else 
		if(multiplierValue == 4.7f) {ScoreMultiplierEffect(4.7f);		} else 
		if(multiplierValue == 4.8f) {ScoreMultiplierEffect(4.8f);		} else 
		if(multiplierValue == 4.9f) {ScoreMultiplierEffect(4.9f);		} else 
		if(multiplierValue == 5f) {ScoreMultiplierEffect(5f);		} 
	}

	/// <summary>
	/// Score is accuracy percent × cap / 90 in integer math, then × the multiplier, truncated.
	/// Example: accuracy 72 and cap 225 give 72 × 225 / 90 = 180, and a streak of 20 (×1.2) gives
	/// 216. Accuracy above 90 pays more than the cap. Callers run UpdateAccuracyLabel first, so the
	/// latest accuracy is used.
	/// </summary>
	private void EnemyScoreCalc(GSpriteEnemyGameObject enemy) {
		int rawShotAccuracy = (int)Math.Round(GMain.instance.shotAccuracy);
		int score = 0;
		if (!enemy.boss) {
			// Only non-boss kills extend the streak and can trigger the multiplier effect.
			EnemiesKilledBeforeHit++;
			CheckMultiplierEffect();
			// Grouped enemies use the group cap. Broken-out enemies use the breakout cap, or the
			// special cap when flagged special.
			if(enemy.groupedMovement) { score = (rawShotAccuracy * enemy.maxScoreGroup) / 90; } else
			if(!enemy.groupedMovement && !enemy.special) { score = (rawShotAccuracy * enemy.maxScoreBreakout) / 90; } else
			if(!enemy.groupedMovement && enemy.special) { score = (rawShotAccuracy * enemy.maxScoreSpecial) / 90; } else { score = 0; }
		} else if (enemy.boss) {
			if(enemy.GetType() == typeof(EnemyOneBoss)) {
				score = (rawShotAccuracy * GMain.instance.maxEnemyOneBossScore) / 90;
			} else if(enemy.GetType() == typeof(EnemyTwoBoss)) {
				score = (rawShotAccuracy * GMain.instance.maxEnemyTwoBossScore) / 90;
			} else if(enemy.GetType() == typeof(EnemyThreeBoss)) {
				score = (rawShotAccuracy * GMain.instance.maxEnemyThreeBossScore) / 90;
			} else if(enemy.GetType() == typeof(EnemyFourBoss)) {
				score = (rawShotAccuracy * GMain.instance.maxEnemyFourBossScore) / 90;
			} else if(enemy.GetType() == typeof(EnemyFiveBoss)) {
				score = (rawShotAccuracy * GMain.instance.maxEnemyFiveBossScore) / 90;
			}
		}
		float multipliedScore = score * multiplierValue;
		ScoreChange = (int)multipliedScore;
		// Only enemies out of the group get a number flying to the enemy list; grouped kills only
		// update the list label.
		if(!enemy.groupedMovement) { EnemyBreakoutEffect(enemy, (int)multipliedScore); }
		ScoreIdentifierEffect((int)multipliedScore, enemy);
	}

	/// Handle Fire Method
	private void HandleFire() {
		if (_weapons.Count <= 3) {
			if(GMain.instance.weaponType == WeaponType.Bullet) { CreateBullet("center", false); }
			if(GMain.instance.weaponType == WeaponType.DoubleBullet) { CreateBullet("left",false); CreateBullet("right",false); }
			if(GMain.instance.weaponType == WeaponType.TripleBullet) { CreateBullet("left",true); CreateBullet("center",true); CreateBullet("right",true); }
			if(_specialWeaponSelected) {
				if(_specialWeaponCount > 0) {
					if(GMain.instance.weaponType == WeaponType.CyanLaser) { CreateCyanLaser(); }
					MasterAudio.PlaySound("Laser");
					SpecialWeaponCountChange--;
				}
			}
		}
	}

	/// <summary>
	/// Outside the tutorial, a banner rises from below the screen to y = -55, then after 1 s grows
	/// to 5× and fades. Boss levels show the boss name, other levels "Level n" (1-based). During
	/// the tutorial it shows "Guide" and moves it upward.
	/// </summary>
	private void LevelLabel() {
		if (!GMain.instance.tutorial) {
			_startLabel.scale = 1f;
			_startLabel.color = GMain.instance.green;
			_startLabel.alpha = 0.8f;
			if (GMain.instance.level == 9) {
				_startLabel.text = "XENOMORPH";
			} else if (GMain.instance.level == 19) {
				_startLabel.text = "ZANDOR";
			} else if (GMain.instance.level == 29) {
				_startLabel.text = "ZUEXUEZ";
			} else if (GMain.instance.level == 39) {
				_startLabel.text = "TROPENSTAL";
			} else if (GMain.instance.level == 49) {
				_startLabel.text = "MAXIMUS";
			} else {
				_startLabel.text = "Level " + (GMain.instance.level + 1).ToString();
			}
			_startLabel.y = -Futile.screen.halfHeight - 50;
			_hudHolder.AddChild(_startLabel);
			Go.to(_startLabel, 0.5f, new TweenConfig().floatProp("y", -55).setEaseType(EaseType.BounceIn));
			Go.to(_startLabel, 0.5f, new TweenConfig().setDelay(1f).floatProp("scale", 5f).floatProp("alpha", 0f).onComplete(HandleExplodeFLabelComplete));
		} else {
			_startLabel.scale = 1f;
			_startLabel.color = GMain.instance.green;
			_startLabel.alpha = 0.8f;
			_startLabel.text = "Guide";
			_hudHolder.AddChild(_startLabel);
			Go.to(_startLabel, 1f, new TweenConfig().setDelay(1f).floatProp("y", 500).onComplete(HandleExplodeFLabelComplete));
		}
	}
	
	/// <summary>
	/// Called after every grid enemy dies. Each flag needs every slot in its list to hold 100
	/// (dead). Flags 2 to 5 also need all lower flags, and flags 7 to 10 need all higher flags up
	/// to 11; flags 1, 6 and 11 need none. An empty cell holds 0, so a list containing one can
	/// never qualify.
	/// </summary>
	private void CheckBreakoutChance() {
        if (!_enemyColDone1 && _enemyPatternBreakout[22] == 100 && _enemyPatternBreakout[33] == 100 && _enemyPatternBreakout[44] == 100 && _enemyPatternBreakout[55] == 100) {
            ChangeEnemyColDone1 = true;
        }
        if (!_enemyColDone2 && _enemyColDone1 && _enemyPatternBreakout[12] == 100 && _enemyPatternBreakout[23] == 100 && _enemyPatternBreakout[34] == 100 && _enemyPatternBreakout[45] == 100 && _enemyPatternBreakout[56] == 100) {
            ChangeEnemyColDone2 = true;
        }
        if (!_enemyColDone3 && _enemyColDone1 && _enemyColDone2 && _enemyPatternBreakout[13] == 100 && _enemyPatternBreakout[24] == 100 && _enemyPatternBreakout[35] == 100 && _enemyPatternBreakout[46] == 100 && _enemyPatternBreakout[57] == 100) {
            ChangeEnemyColDone3 = true;
        }
        if (!_enemyColDone4 && _enemyColDone1 && _enemyColDone2 && _enemyColDone3 && _enemyPatternBreakout[3] == 100 && _enemyPatternBreakout[14] == 100 && _enemyPatternBreakout[25] == 100 && _enemyPatternBreakout[36] == 100 && _enemyPatternBreakout[47] == 100 && _enemyPatternBreakout[58] == 100) {
            ChangeEnemyColDone4 = true;
        }
        if (!_enemyColDone5 && _enemyColDone1 && _enemyColDone2 && _enemyColDone3 && _enemyColDone4 && _enemyPatternBreakout[4] == 100 && _enemyPatternBreakout[15] == 100 && _enemyPatternBreakout[26] == 100 && _enemyPatternBreakout[37] == 100 && _enemyPatternBreakout[48] == 100 && _enemyPatternBreakout[59] == 100) {
            ChangeEnemyColDone5 = true;
        }
        if (!_enemyColDone6 && _enemyPatternBreakout[5] == 100 && _enemyPatternBreakout[16] == 100 && _enemyPatternBreakout[27] == 100 && _enemyPatternBreakout[38] == 100 && _enemyPatternBreakout[49] == 100 && _enemyPatternBreakout[60] == 100) {
            ChangeEnemyColDone6 = true;
        }
        if (!_enemyColDone7 && _enemyColDone11 && _enemyColDone10 && _enemyColDone9 && _enemyColDone8 && _enemyPatternBreakout[6] == 100 && _enemyPatternBreakout[17] == 100 && _enemyPatternBreakout[28] == 100 && _enemyPatternBreakout[39] == 100 && _enemyPatternBreakout[50] == 100 && _enemyPatternBreakout[61] == 100) {
            ChangeEnemyColDone7 = true;
        }
        if (!_enemyColDone8 && _enemyColDone11 && _enemyColDone10 && _enemyColDone9 && _enemyPatternBreakout[7] == 100 && _enemyPatternBreakout[18] == 100 && _enemyPatternBreakout[29] == 100 && _enemyPatternBreakout[40] == 100 && _enemyPatternBreakout[51] == 100 && _enemyPatternBreakout[62] == 100) {
            ChangeEnemyColDone8 = true;
        }
        if (!_enemyColDone9 && _enemyColDone11 && _enemyColDone10 && _enemyPatternBreakout[19] == 100 && _enemyPatternBreakout[30] == 100 && _enemyPatternBreakout[41] == 100 && _enemyPatternBreakout[52] == 100 && _enemyPatternBreakout[63] == 100) {
            ChangeEnemyColDone9 = true;
        }
        if (!_enemyColDone10 && _enemyColDone11 && _enemyPatternBreakout[20] == 100 && _enemyPatternBreakout[31] == 100 && _enemyPatternBreakout[42] == 100 && _enemyPatternBreakout[53] == 100 && _enemyPatternBreakout[64] == 100) {
            ChangeEnemyColDone10 = true;
        }
        if (!_enemyColDone11 && _enemyPatternBreakout[32] == 100 && _enemyPatternBreakout[43] == 100 && _enemyPatternBreakout[54] == 100 && _enemyPatternBreakout[65] == 100) {
            ChangeEnemyColDone11 = true;
        }
	}

	/// <summary>
	/// Uses exact GetType matches, so boss subclasses never hit the normal-enemy branches. Normal
	/// kills rewrite that type's score label and pop it. Boss kills show a large centred "+score"
	/// that blinks forever under tween id 55, grows, and fades after 3 s.
	/// </summary>
	private void ScoreIdentifierEffect(int score, GSpriteEnemyGameObject enemy) {
		if(enemy.GetType() == typeof(EnemyOne)) {
			_enemyOneScoreInfo.text = score.ToString();
			if(_enemyOneIcon.alpha != 1f) {
				_enemyOneIcon.alpha = 1f;
			}
			Go.to(_enemyOneScoreInfo, 0.1f, new TweenConfig().floatProp("scale", 0.6f).onComplete(HandleScoreIdentiferComplete));
		} else if(enemy.GetType() == typeof(EnemyTwo)) {
			_enemyTwoScoreInfo.text = score.ToString();
			if(_enemyTwoIcon.alpha != 1f) {
				_enemyTwoIcon.alpha = 1f;
			}
			Go.to(_enemyTwoScoreInfo, 0.1f, new TweenConfig().floatProp("scale", 0.6f).onComplete(HandleScoreIdentiferComplete));
		} else if(enemy.GetType() == typeof(EnemyThree)) {
			_enemyThreeScoreInfo.text = score.ToString();
			if(_enemyThreeIcon.alpha != 1f) {
				_enemyThreeIcon.alpha = 1f;
			}
			Go.to(_enemyThreeScoreInfo, 0.1f, new TweenConfig().floatProp("scale", 0.6f).onComplete(HandleScoreIdentiferComplete));
		} else if(enemy.GetType() == typeof(EnemyFour)) {
			_enemyFourScoreInfo.text = score.ToString();
			if(_enemyFourIcon.alpha != 1f) {
				_enemyFourIcon.alpha = 1f;
			}
			Go.to(_enemyFourScoreInfo, 0.1f, new TweenConfig().floatProp("scale", 0.6f).onComplete(HandleScoreIdentiferComplete));
		} else if(enemy.GetType() == typeof(EnemyFive)) {
			_enemyFiveScoreInfo.text = score.ToString();
			if(_enemyFiveIcon.alpha != 1f) {
				_enemyFiveIcon.alpha = 1f;
			}
			Go.to(_enemyFiveScoreInfo, 0.1f, new TweenConfig().floatProp("scale", 0.6f).onComplete(HandleScoreIdentiferComplete));
		} else if(enemy.GetType() == typeof(EnemyOneBoss)) {
			FLabel label = new FLabel("phaserbank_font_12","+" + score.ToString("#,##0"));
			label.scale = 0f;
			label.color = GMain.instance.yellow;
			label.x = 0;
			label.y = 0;
            _effectHolder.AddChild(label);
			Go.to(label, 0.15f, new TweenConfig().colorProp("color", Color.clear).setIterations(-1, LoopType.PingPong).setId(55));
			Go.to(label, 1.5f, new TweenConfig().setDelay(0.2f).floatProp("scale", 1.5f));
			Go.to(label, 1f, new TweenConfig().setDelay(3f).floatProp("alpha", 0f).onComplete(HandleExplodeFLabelComplete));
        } else if(enemy.GetType() == typeof(EnemyTwoBoss)) {
			FLabel label = new FLabel("phaserbank_font_12","+" + score.ToString("#,##0"));
			label.scale = 0f;
			label.color = GMain.instance.yellow;
			label.x = 0;
			label.y = 0;
            _effectHolder.AddChild(label);
			Go.to(label, 0.15f, new TweenConfig().colorProp("color", Color.clear).setIterations(-1, LoopType.PingPong).setId(55));
			Go.to(label, 1.5f, new TweenConfig().setDelay(0.2f).floatProp("scale", 1.5f));
			Go.to(label, 1f, new TweenConfig().setDelay(3f).floatProp("alpha", 0f).onComplete(HandleExplodeFLabelComplete));
		} else if(enemy.GetType() == typeof(EnemyThreeBoss)) {
			FLabel label = new FLabel("phaserbank_font_12","+" + score.ToString("#,##0"));
			label.scale = 0f;
			label.color = GMain.instance.yellow;
			label.x = 0;
			label.y = 0;
            _effectHolder.AddChild(label);
			Go.to(label, 0.15f, new TweenConfig().colorProp("color", Color.clear).setIterations(-1, LoopType.PingPong).setId(55));
			Go.to(label, 1.5f, new TweenConfig().setDelay(0.2f).floatProp("scale", 1.5f));
			Go.to(label, 1f, new TweenConfig().setDelay(3f).floatProp("alpha", 0f).onComplete(HandleExplodeFLabelComplete));
		} else if(enemy.GetType() == typeof(EnemyFourBoss)) {
			FLabel label = new FLabel("phaserbank_font_12","+" + score.ToString("#,##0"));
			label.scale = 0f;
			label.color = GMain.instance.yellow;
			label.x = 0;
			label.y = 0;
            _effectHolder.AddChild(label);
			Go.to(label, 0.15f, new TweenConfig().colorProp("color", Color.clear).setIterations(-1, LoopType.PingPong).setId(55));
			Go.to(label, 1.5f, new TweenConfig().setDelay(0.2f).floatProp("scale", 1.5f));
			Go.to(label, 1f, new TweenConfig().setDelay(3f).floatProp("alpha", 0f).onComplete(HandleExplodeFLabelComplete));
		} else if(enemy.GetType() == typeof(EnemyFiveBoss)) {
			FLabel label = new FLabel("phaserbank_font_12","+" + score.ToString("#,##0"));
			label.scale = 0f;
			label.color = GMain.instance.yellow;
			label.x = 0;
			label.y = 0;
            _effectHolder.AddChild(label);
			Go.to(label, 0.15f, new TweenConfig().colorProp("color", Color.clear).setIterations(-1, LoopType.PingPong).setId(55));
			Go.to(label, 1.5f, new TweenConfig().setDelay(0.2f).floatProp("scale", 1.5f));
			Go.to(label, 1f, new TweenConfig().setDelay(3f).floatProp("alpha", 0f).onComplete(HandleExplodeFLabelComplete));
		}
	}

	/// <summary>
	/// Runs after the bar width has already shrunk. A black strip grows from zero to the new width
	/// in 0.2 s, then two coloured pieces, one hit wide, at the old ends move 10 points outward and
	/// are removed.
	/// </summary>
	private void CreateBossEnemyLifeHudEffect(FSprite bossLifeIndicatorRect, float peiceSize) {
		FSprite blackSprite = CyroToHelpers.CreateRectFSprite(bossLifeIndicatorRect.x, bossLifeIndicatorRect.y, bossLifeIndicatorRect.anchorX, bossLifeIndicatorRect.anchorY, 0f, bossLifeIndicatorRect.height, Color.black, 1f);
		FSprite colorLeftFadeOut = CyroToHelpers.CreateRectFSprite(bossLifeIndicatorRect.x - (bossLifeIndicatorRect.width/2f), bossLifeIndicatorRect.y, bossLifeIndicatorRect.anchorX, bossLifeIndicatorRect.anchorY, peiceSize, bossLifeIndicatorRect.height, bossLifeIndicatorRect.color, 1f);
		FSprite colorRightFadeOut = CyroToHelpers.CreateRectFSprite(bossLifeIndicatorRect.x + (bossLifeIndicatorRect.width/2f), bossLifeIndicatorRect.y, bossLifeIndicatorRect.anchorX, bossLifeIndicatorRect.anchorY, peiceSize, bossLifeIndicatorRect.height, bossLifeIndicatorRect.color, 1f);
        _hudHolder.AddChild(blackSprite);
        _hudHolder.AddChild(colorLeftFadeOut);
        _hudHolder.AddChild(colorRightFadeOut);
		Go.to(blackSprite, 0.2f, new TweenConfig().floatProp("width", bossLifeIndicatorRect.width).onComplete(HandleExplodeSpriteComplete));
		Go.to(colorLeftFadeOut, 0.1f, new TweenConfig().setDelay(0.2f).floatProp("x", colorLeftFadeOut.x - 10f).onComplete(HandleExplodeSpriteComplete));
		Go.to(colorRightFadeOut, 0.1f, new TweenConfig().setDelay(0.2f).floatProp("x", colorRightFadeOut.x + 10f).onComplete(HandleExplodeSpriteComplete));
	}
	///Create Boss Method
	private void CreateBossEnemy(int patternLevel) {
		int[,] pattern = _patternLoader.GetPattern(patternLevel);
		int rowCount = _patternLoader.GetPatternWidth(patternLevel);
		// A throwaway instance used only to measure the boss size for the spacing; it is never
		// added to the stage.
		EnemyOneBoss enemyWidth = new EnemyOneBoss();
		float X_BUFFER = enemyWidth.width + 15;
		float Y_BUFFER = enemyWidth.height + 15;
		float xP = -(X_BUFFER * (rowCount - 1) / 2);
		float yP = Futile.screen.halfHeight + 100f;
		int count = 0;
		foreach (int value in pattern) {
			if (count % rowCount == 0) {
				xP = -(X_BUFFER * (rowCount - 1) / 2);
				yP -= Y_BUFFER;
			} else {
				xP += X_BUFFER;
			}
			if(value == 1) {
				// Each boss starts 100 above the top edge, paused and grouped, and drops into its
				// row with an elastic tween; HandleEnemyActiveAfterLevelSet activates it when it
				// lands.
				EnemyOneBoss enemy = new EnemyOneBoss();
				_bossLife = enemy.killCount;
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
				enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
				enemy.x = xP;
				enemy.y = Futile.screen.halfHeight + 100f;
				enemy.center_x = enemy.x;
				enemy.SetSpecial = false;
				enemy.isPaused = true;
				enemy.groupedMovement = true;
				enemy.groupIndex = count;
				enemy.boss = true;
				enemy.groupedMovementTrait = 1;
				Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			} else if (value == 2) {
				EnemyTwoBoss enemy = new EnemyTwoBoss();
				_bossLife = enemy.killCount;
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
				enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
				enemy.x = xP;
				enemy.y = Futile.screen.halfHeight + 100f;
				enemy.center_x = enemy.x;
				enemy.SetSpecial = false;
				enemy.isPaused = true;
				enemy.groupedMovement = true;
				enemy.groupIndex = count;
				enemy.boss = true;
				enemy.groupedMovementTrait = 1;
				Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			} else if (value == 3) {
				EnemyThreeBoss enemy = new EnemyThreeBoss();
				_bossLife = enemy.killCount;
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
				enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
				enemy.x = xP;
				enemy.y = Futile.screen.halfHeight + 100f;
				enemy.center_x = enemy.x;
				enemy.SetSpecial = false;
				enemy.isPaused = true;
				enemy.groupedMovement = true;
				enemy.groupIndex = count;
				enemy.boss = true;
				enemy.groupedMovementTrait = 1;
				Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			} else if (value == 4) {
				EnemyFourBoss enemy = new EnemyFourBoss();
				_bossLife = enemy.killCount;
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
				enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
				enemy.x = xP;
				enemy.y = Futile.screen.halfHeight + 100f;
				enemy.center_x = enemy.x;
				enemy.SetSpecial = false;
				enemy.isPaused = true;
				enemy.groupedMovement = true;
				enemy.groupIndex = count;
				enemy.boss = true;
				enemy.groupedMovementTrait = 1;
				Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			} else if (value == 5) {
				EnemyFiveBoss enemy = new EnemyFiveBoss();
				_bossLife = enemy.killCount;
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
				enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
				enemy.x = xP;
				enemy.y = Futile.screen.halfHeight + 100f;
				enemy.center_x = enemy.x;
				enemy.SetSpecial = false;
				enemy.isPaused = true;
				enemy.groupedMovement = true;
				enemy.groupIndex = count;
				enemy.boss = true;
				enemy.groupedMovementTrait = 1;
				Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			}
			count++;
		}
	}
	///Create Pattern Method
	private void CreatePatternEnemy(int patternLevel) {
		int[,] pattern = _patternLoader.GetPattern(patternLevel);
		int rowCount = _patternLoader.GetPatternWidth(patternLevel);
		_enemyPatternBreakout = new int[66];
		EnemyOne enemyWidth = new EnemyOne();
		float X_BUFFER = enemyWidth.width + (enemyWidth.width/2.5f);
		float Y_BUFFER = enemyWidth.height + (enemyWidth.height/2.5f);
		float xP = -(X_BUFFER * (rowCount - 1) / 2);
		float yP = Futile.screen.halfHeight - 5f;
		int count = 0;
		int row = 0;
		foreach (int value in pattern) {
			if (count % rowCount == 0) {
				xP = -(X_BUFFER * (rowCount - 1) / 2);
				yP -= Y_BUFFER;
				row++;
			} else {
				xP += X_BUFFER;
			}
			if(value == 1) {
				EnemyOne enemy = new EnemyOne();
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
                // Add throws on a key that already exists, so _enemyDict must be empty when this
                // runs; LevelCleanup clears it.
                _enemyDict.Add(count, enemy);
                enemy.canFire = true;
                enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
                enemy.x = xP;
                enemy.y = Futile.screen.halfHeight + 100f;
                enemy.center_x = enemy.x;
                enemy.SetSpecial = false;
                enemy.isPaused = true;
                enemy.groupedMovement = true;
                enemy.groupIndex = count;
                enemy.groupRow = row;
                // Marks the cell as occupied by storing its own index; the cell becomes 100 when
                // this enemy dies.
                _enemyPatternBreakout[count] = count;
                Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			} else if (value == 2) {
				EnemyTwo enemy = new EnemyTwo();
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
                _enemyDict.Add(count, enemy);
                enemy.canFire = true;
                enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
                enemy.x = xP;
                enemy.y = Futile.screen.halfHeight + 100f;
                enemy.center_x = enemy.x;
                enemy.SetSpecial = false;
                enemy.isPaused = true;
                enemy.groupedMovement = true;
                enemy.groupIndex = count;
                enemy.groupRow = row;
                _enemyPatternBreakout[count] = count;
                Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			} else if (value == 3) {
				EnemyThree enemy = new EnemyThree();
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
                _enemyDict.Add(count, enemy);
                enemy.canFire = true;
                enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
                enemy.x = xP;
                enemy.y = Futile.screen.halfHeight + 100f;
                enemy.center_x = enemy.x;
                enemy.SetSpecial = false;
                enemy.isPaused = true;
                enemy.groupedMovement = true;
                enemy.groupIndex = count;
                enemy.groupRow = row;
                _enemyPatternBreakout[count] = count;
                Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			} else if (value == 4) {
				EnemyFour enemy = new EnemyFour();
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
                _enemyDict.Add(count, enemy);
                enemy.canFire = true;
                enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
                enemy.x = xP;
                enemy.y = Futile.screen.halfHeight + 100f;
                enemy.center_x = enemy.x;
                enemy.SetSpecial = false;
                enemy.isPaused = true;
                enemy.groupedMovement = true;
                enemy.groupIndex = count;
                enemy.groupRow = row;
                _enemyPatternBreakout[count] = count;
                Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			} else if (value == 5) {
				EnemyFive enemy = new EnemyFive();
				_enemyHolder.AddChild(enemy);
				_enemies.Add(enemy);
                _enemyDict.Add(count, enemy);
                enemy.canFire = true;
                enemy.fireRan = GSpriteEnemyGameObject.GetFireRan(enemy);
                enemy.x = xP;
                enemy.y = Futile.screen.halfHeight + 100f;
                enemy.center_x = enemy.x;
                enemy.SetSpecial = false;
                enemy.isPaused = true;
                enemy.groupedMovement = true;
                enemy.groupIndex = count;
                enemy.groupRow = row;
                _enemyPatternBreakout[count] = count;
                Go.to(enemy, 1.25f, new TweenConfig().floatProp("y", yP).setEaseType(EaseType.ElasticOut).onComplete(HandleEnemyActiveAfterLevelSet));
			}
			count++;
		}
	}
	///Create Background Method
	private void CreateBackground() {
		Background objBackground = new Background();
		_backgroundHolder.AddChild(objBackground);
		_background.Add(objBackground);
	}
	///Create Player Method
	private void CreatePlayer() {
		Player objPlayer = new Player();
		_playerHolder.AddChild(objPlayer);
		_player.Add(objPlayer);
		_player[0].scale = 10;
		_player[0].x = 0;
		_player[0].y = Futile.screen.halfHeight;
        Go.to(_player[0], 4f, new TweenConfig().floatProp("scale", 4f).floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight + 60f));
	}
	///Create LifeHudHealth Method
	private void CreateLifeHudHealth(float x, float y) {
		LifeHud hud = new LifeHud();
        hud.x = x + GMain.instance.hudOffsetHorizontal;
		hud.y = y - GMain.instance.hudOffsetVertical;
		hud.alpha = 0f;
		_hudHolder.AddChild(hud);
		_lifeHud.Add(hud);
		_currentLifeHudPosX += hud.width + 2;
		Go.to(hud, 0.4f, new TweenConfig().floatProp("alpha", 1f).setIterations(3));
	}
	///RemoveLifeHudHealth Method
	private void RemoveLifeHudHealth(int index) {
		FSprite sprite = _lifeHud[index];
        _currentLifeHudPosX -= (_lifeHud[index].width + 2);
		_lifeHud.RemoveAt(index);
		_hudHolder.RemoveChild(sprite);
	}
	///Create LifeBonus Method
	private void CreateLifeBonus() {
		LifeBonus objBonus = new LifeBonus();
		_bonusHolder.AddChild(objBonus);
		_bonuses.Add(objBonus);
		objBonus.x = RXRandom.Range(-Futile.screen.halfWidth + (GMain.instance.gameScreenOffset + 15f), Futile.screen.halfWidth - (GMain.instance.gameScreenOffset + 15f));
		objBonus.y = Futile.screen.halfHeight + 80;
	}
	///Create CyanLaserBonus Method
	private void CreateCyanLaserBonus() {
		CyanLaserBonus objBonus = new CyanLaserBonus();
		_bonusHolder.AddChild(objBonus);
		_bonuses.Add(objBonus);
		objBonus.x = RXRandom.Range(-Futile.screen.halfWidth + (GMain.instance.gameScreenOffset + 15f), Futile.screen.halfWidth - (GMain.instance.gameScreenOffset + 15f));
		objBonus.y = Futile.screen.halfHeight + 80;
	}
	///Create Double Bullet Bonus Method
	private void CreateDoubleBulletBonus() {
		DoubleBulletBonus objBonus = new DoubleBulletBonus();
		_bonusHolder.AddChild(objBonus);
		_bonuses.Add(objBonus);
		objBonus.x = RXRandom.Range(-Futile.screen.halfWidth + (GMain.instance.gameScreenOffset + 15f), Futile.screen.halfWidth - (GMain.instance.gameScreenOffset + 15f));
		objBonus.y = Futile.screen.halfHeight + 80;
	}
	///Create Triple Bullet Bonus Method
	private void CreateTripleBulletBonus() {
		TripleBulletBonus objBonus = new TripleBulletBonus();
		_bonusHolder.AddChild(objBonus);
		_bonuses.Add(objBonus);
		objBonus.x = RXRandom.Range(-Futile.screen.halfWidth + (GMain.instance.gameScreenOffset + 15f), Futile.screen.halfWidth - (GMain.instance.gameScreenOffset + 15f));
		objBonus.y = Futile.screen.halfHeight + 80;
	}
	///Create Score Coin Bonus Method
	private void CreateScoreCoinBonus() {
		ScoreCoinBonus objBonus = new ScoreCoinBonus();
		_bonusHolder.AddChild(objBonus);
		_bonuses.Add(objBonus);
		objBonus.x = RXRandom.Range(-Futile.screen.halfWidth + (GMain.instance.gameScreenOffset + 15f), Futile.screen.halfWidth - (GMain.instance.gameScreenOffset + 15f));
		objBonus.y = Futile.screen.halfHeight;
	}
	///CreateBullet Method
	private void CreateBullet(string pos, bool triple) {
		if(_player.Count != 0) {
			Bullet objBullet = new Bullet();
			AddChild(objBullet);
			_weapons.Add(objBullet);
			if(pos == "left") {
				if(triple) {
					objBullet.x = _player[0].x - 12;
				} else {
					objBullet.x = _player[0].x - 8;
				}
			}
			if(pos == "right") {
				if(triple) {
					objBullet.x = _player[0].x + 12;
				} else {
					objBullet.x = _player[0].x + 8;
				}
			} else if (pos == "center") {
				objBullet.x = _player[0].x;
				MasterAudio.PlaySound("Bullet");
			}
			objBullet.y = _player[0].y;
			GMain.instance.shotsFired++;
		}
	}
	///Create CyanLaser
	private void CreateCyanLaser() {
        if(_player.Count != 0) {
		    CyanLaser objLaser = new CyanLaser(LaserState.Creating);
		    objLaser.x = _player[0].x;
		    objLaser.y = _player[0].y;
		    AddChild(objLaser);
		    _weapons.Add(objLaser);
			GMain.instance.shotsFired++;
        }
	}
    ///CreateBossPixelEffect
    private void CreateBossPixelEffect(GSpriteEnemyGameObject enemy, GSpriteWeaponGameObject weapon, bool dead) {
        weapon.UpdateMatrix();
        Vector2 tPosWeapon = _effectHolder.OtherToLocal(weapon, Vector2.zero);
        enemy.UpdateMatrix();
        Vector2 tPosEnemy = _effectHolder.OtherToLocal(enemy, Vector2.zero);
        MasterAudio.PlaySound("Boss_hit");
        if(weapon.GetType() == typeof(CyanLaser)) {
            CyanLaser cl = weapon as CyanLaser;
            cl.state = LaserState.Disintegrating;
            cl.anchorY = 1f;
            cl.y = tPosWeapon.y + cl.height;
            FSprite blackHole = new FSprite("black_hole_6x6");
            blackHole.x = tPosWeapon.x;
            blackHole.y = tPosWeapon.y + cl.height;
            blackHole.scaleX = 6f;
            blackHole.scaleY = 3f;
            _effectHolder.AddChild(blackHole);
            Go.to(blackHole, 0.05f, new TweenConfig().floatProp("scaleY", 1f).onComplete(HandleExplodeSpriteComplete));
            Go.to(cl, 0.05f, new TweenConfig().floatProp("scaleY", 0f).onComplete(HandleCyanLaserComplete));
            if (!dead) {
                // Only a surviving boss flashes red; HandleEnemyPause then gives it back its
                // colour.
                Go.to(enemy, 0.2f, new TweenConfig().colorProp("color", GMain.instance.red).setIterations(5, LoopType.PingPong).onComplete(HandleEnemyPause));
            }
            for (int i = 0; i < _pixelExplosionCount * 2; i++) {
                pixelBossParticleBordered.lifetime = RXRandom.Range(0.5f, 3f);
                pixelBossParticleBordered.x = cl.x;
                pixelBossParticleBordered.y = cl.y;
                pixelBossParticleBordered.speedX = RXRandom.Range(-195f, 195f);
                pixelBossParticleBordered.speedY = RXRandom.Range(-195f, 195f);
                pixelBossParticleBordered.startColor = enemy.color;
                pixelBossParticleBordered.endColor = Color.clear;
                pixelBossParticleBordered.startScale = RXRandom.Range(1f, 5f);
                pixelBossParticleBordered.endScale = RXRandom.Range(1f, 5f);
                pixelBossParticleBordered.startRotation = RXRandom.Range(0f, 720f);
                pixelBossParticleBordered.endRotation = RXRandom.Range(720f, 1440f);
                fParticleSystem.AddParticle(pixelBossParticleBordered);
            }
        } else {
            Go.to(enemy, 0.05f, new TweenConfig().colorProp("color", GMain.instance.red).setIterations(5, LoopType.PingPong).onComplete(HandleEnemyPause));
            for (int i = 0; i < _pixelExplosionCount; i++) {
                pixelBossParticleBordered.lifetime = RXRandom.Range(0.5f, 3f);
                pixelBossParticleBordered.x = tPosWeapon.x;
                pixelBossParticleBordered.y = tPosWeapon.y;
                pixelBossParticleBordered.speedX = RXRandom.Range(-195f, 195f);
                pixelBossParticleBordered.speedY = RXRandom.Range(-195f, 195f);
                pixelBossParticleBordered.startColor = enemy.color;
                pixelBossParticleBordered.endColor = Color.clear;
                pixelBossParticleBordered.startScale = RXRandom.Range(1f, 5f);
                pixelBossParticleBordered.endScale = RXRandom.Range(1f, 5f);
                pixelBossParticleBordered.startRotation = RXRandom.Range(0f, 720f);
                pixelBossParticleBordered.endRotation = RXRandom.Range(720f, 1440f);
                fParticleSystem.AddParticle(pixelBossParticleBordered);
            }
        }
		// RXRandom.Int(5) gives 0 to 4, so checking for 4 gives a 1-in-5 chance.
		int ran = RXRandom.Int(5);
		if (ran == 4) {
			enemyHitExplos.lifetime = 0.25f;
			enemyHitExplos.startColor = Color.white;
			enemyHitExplos.endColor = Color.clear;
			enemyHitExplos.startRotation = RXRandom.Range(-720, 720);
			enemyHitExplos.endRotation = RXRandom.Range(-720, 720);
			enemyHitExplos.x = tPosWeapon.x;
			enemyHitExplos.y = tPosWeapon.y;
			enemyHitExplos.startScale = 125;
			enemyHitExplos.endScale = 75;
			fParticleSystem.AddParticle(enemyHitExplos);
			float duration = RXRandom.Range(0.35f, 0.75f);
			float angle = RXRandom.Range(3f, 8f);
            ShakeUtil.Go(_gameScreenHolder, duration, angle);
		}
        if (dead) {
            Color color = Color.red;
            if(enemy is EnemyOneBoss) { RemoveBossHudInfo(1); color = GMain.instance.green; } else
            if(enemy is EnemyTwoBoss) { RemoveBossHudInfo(2); color = GMain.instance.aqua; } else
            if(enemy is EnemyThreeBoss) { RemoveBossHudInfo(3); color = GMain.instance.pinkTripper; } else
            if(enemy is EnemyFourBoss) { RemoveBossHudInfo(4); color = GMain.instance.burntOrange; } else
            if(enemy is EnemyFiveBoss) { RemoveBossHudInfo(5); color = GMain.instance.yellowTripper; }
            MasterAudio.PlaySound("Boss_death");
            // The death burst plays only during live gameplay.
            if (_ready) {
                for (int i = 0; i < _pixelExplosionCount; i++) {
                    FParticleDefinition def = GetBossParticle();
                    def.lifetime = RXRandom.Range(1f, 7f);
                    def.x = tPosEnemy.x;
                    def.y = tPosEnemy.y;
                    def.speedX = RXRandom.Range(-105f, 105f);
                    def.speedY = RXRandom.Range(-150f, -25f);
                    def.startColor = color;
                    def.endColor = Color.clear;
                    def.startScale = RXRandom.Range(5f, 13f);
                    def.endScale = RXRandom.Range(18f, 26f);
                    def.startRotation = RXRandom.Range(0f, 720f);
                    def.endRotation = RXRandom.Range(720f, 1440f);
                    fParticleSystem.AddParticle(def);
                }
            }
            // Callers remove the boss from _enemies after this call, so a count of 1 means it is
            // the last enemy. LevelCleanup sets _enemyPatternBreakout to null, which is why
            // callers test it for null afterwards.
            if (_enemies.Count == 1) {
                LevelCleanup();
                LevelChange = GMain.instance.level + 1;
            }
        }
    }
    ///GetBossParticle
    private FParticleDefinition GetBossParticle() {
        int ran = RXRandom.Range(1, 5);
        if(ran == 1) {
            return pixelBossParticle_1;
        } else if(ran == 2) {
            return pixelBossParticle_2;
        } else if(ran == 3) {
            return pixelBossParticle_3;
        } else {
            return pixelBossParticle_4;
        }
    }
	/// <summary>
	/// Shows "1.2x"-style text that starts off the left edge, blinks cyan forever under the GMain
	/// tween id so ResetScoreMulitplierLabel can stop it, and slides across in 0.25 s.
	/// HandleMultiplierLabelMoveComplete then adds the burst and the pulsing.
	/// </summary>
	private void ScoreMultiplierEffect(float amount) {
		MasterAudio.PlaySound("Multiplier");
		string labelAmount = amount.ToString();
		ResetScoreMulitplierLabel();
		scoreMultiplierEffectLabel = new FLabel(GMain.instance.font2, labelAmount + "x");
		scoreMultiplierEffectLabel.scale = 1.5f;
		scoreMultiplierEffectLabel.anchorX = 0.5f;
		scoreMultiplierEffectLabel.x = -Futile.screen.halfWidth - 100;
		scoreMultiplierEffectLabel.y = Futile.screen.halfHeight - 35;
		_hudHolder.AddChild(scoreMultiplierEffectLabel);
		Go.to(scoreMultiplierEffectLabel, 0.05f, new TweenConfig().colorProp("color", Color.cyan).setIterations(-1, LoopType.PingPong).setId(GMain.scoreMutliplierBlinkTweenId));
		Go.to(scoreMultiplierEffectLabel, 0.25f, new TweenConfig().floatProp("x", Futile.screen.halfWidth - 275 - GMain.instance.hudOffsetHorizontal).setEaseType(EaseType.BackIn).onComplete(HandleMultiplierLabelMoveComplete));
	}

	/// <summary>
	/// The score pops up at the enemy, flashes three times, flies to that type's score label in the
	/// enemy list, then bursts and is removed. The chain removes itself when done. An enemy type
	/// not listed leaves the target at (0, 0).
	/// </summary>
	private void EnemyBreakoutEffect(GSpriteEnemyGameObject enemy, int score) {
        enemy.UpdateMatrix();
        Vector2 tPos = _effectHolder.OtherToLocal(enemy, Vector2.zero);
        FLabel label = new FLabel("phaserbank_font_12", score.ToString());
        _hudHolder.AddChild(label);
        label.scale = 0f;
        label.alpha = 0f;
        label.color = Color.white;
		label.x = tPos.x;
		label.y = tPos.y;
		label.anchorX = 0f;
		Vector2 tScorePosition;
		tScorePosition = new Vector2();
		if(enemy.GetType() == typeof(EnemyOne)) {
			tScorePosition.x = _enemyOneScoreInfo.x;
			tScorePosition.y = _enemyOneScoreInfo.y;
		} else if(enemy.GetType() == typeof(EnemyTwo)) {
			tScorePosition.x = _enemyTwoScoreInfo.x;
			tScorePosition.y = _enemyTwoScoreInfo.y;
		} else if(enemy.GetType() == typeof(EnemyThree)) {
			tScorePosition.x = _enemyThreeScoreInfo.x;
			tScorePosition.y = _enemyThreeScoreInfo.y;
		} else if(enemy.GetType() == typeof(EnemyFour)) {
			tScorePosition.x = _enemyFourScoreInfo.x;
			tScorePosition.y = _enemyFourScoreInfo.y;
		} else if(enemy.GetType() == typeof(EnemyFive)) {
			tScorePosition.x = _enemyFiveScoreInfo.x;
			tScorePosition.y = _enemyFiveScoreInfo.y;
		}
		Tween fadeIn;
		Tween fadeOut;
		Tween flash;
		Tween move;
		TweenChain tweenChain;
		fadeIn = new Tween(label, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("scale", 0.3f));
		fadeOut = new Tween(label, 0.2f, new TweenConfig().floatProp("alpha", 0f).floatProp("scale", 2f).onComplete(HandleBreakoutEffectComplete));
		flash = new Tween(label, 0.15f, new TweenConfig().colorProp("color", GMain.instance.aqua).setIterations(3));
		move = new Tween(label, 0.25f, new TweenConfig().colorProp("color", GMain.instance.aqua).floatProp("x",tScorePosition.x).floatProp("y",tScorePosition.y).setEaseType(EaseType.BackOut));
		tweenChain = new TweenChain();
		tweenChain.append(fadeIn).append(flash).append(move).append(fadeOut);
		tweenChain.autoRemoveOnComplete = true;
		tweenChain.play();        
	}
    ///CreateEnemyDeathEffect
	private void CreateEnemyDeathEffect(GSpriteEnemyGameObject enemy, bool dead) {
        enemy.UpdateMatrix();
        Vector2 tPos = _effectHolder.OtherToLocal(enemy, Vector2.zero);
		if (!dead) {
			enemy.alpha = 0.3f;
			enemy.rotation = 0f;
			Go.to(enemy, 0.3f, new TweenConfig().floatProp("rotation", 360f).floatProp("alpha", 1f).setIterations(2).onComplete(HandleEnemyPause));
		}
		if (dead) {
			if (!_ready) { _pixelExplosionCount = 25; }
			for (int i = 0; i < _pixelExplosionCount; i++) {
				pixelOneParticle.lifetime = RXRandom.Range(0.1f, 1.5f);
				pixelOneParticle.x = tPos.x;
				pixelOneParticle.y = tPos.y;
				if (enemy.groupedMovement) {
					pixelOneParticle.startColor = enemy.color;
					pixelOneParticle.speedX = RXRandom.Range(-155f, 155f);
					pixelOneParticle.speedY = RXRandom.Range(-155f, 155f);
				} else {
					pixelOneParticle.startColor = enemy.color;
					pixelOneParticle.speedX = i * RXRandom.Range(-12f, 12f);
					pixelOneParticle.speedY = i * RXRandom.Range(-12f, 12f);
				}
				pixelOneParticle.endColor = Color.clear;
				pixelOneParticle.startScale = RXRandom.Range(5f, 13f);
				pixelOneParticle.endScale = RXRandom.Range(5f, 13f);
				pixelOneParticle.startRotation = RXRandom.Range(0f, 720f);
				pixelOneParticle.endRotation = RXRandom.Range(720f, 1440f);
				fParticleSystem.AddParticle(pixelOneParticle);
			}
            if (_ready) {
                // Breakout kills are counted, and the hit sound played, only during live gameplay.
                if (enemy.breakoutOfGroup) { GMain.instance.breakoutEnemiesKilled++; }
                MasterAudio.PlaySound("Hit");
            }
			int ran = RXRandom.Int(5);
			if (ran == 4) {
				MasterAudio.PlaySound("Explos_1");
				enemyHitExplos.lifetime = 0.25f;
				enemyHitExplos.startColor = Color.white;
				enemyHitExplos.endColor = Color.clear;
				enemyHitExplos.startRotation = RXRandom.Range(-720, 720);
				enemyHitExplos.endRotation = RXRandom.Range(-720, 720);
				enemyHitExplos.x = tPos.x;
				enemyHitExplos.y = tPos.y;
				enemyHitExplos.startScale = 70;
				enemyHitExplos.endScale = 25;
				fParticleSystem.AddParticle(enemyHitExplos);
				float duration = RXRandom.Range(0.35f, 0.75f);
				float angle = RXRandom.Range(3f, 8f);
                ShakeUtil.Go(_gameScreenHolder, duration, angle);

			}
            // The caller removes the enemy from _enemies after this call, so a count of 1 means
            // this was the last enemy; the grid is reset and the next level starts.
            if (_enemies.Count == 1) {
                LevelCleanup();
                LevelChange = GMain.instance.level + 1;
            }
		}
	}

	/// <summary>
	/// Removes the last life icon, resets the streak (so the multiplier goes back to 1) and clears
	/// the multiplier label. The red burst, red background, spin and HUD shake play even when no
	/// icon is left. Death is not handled here: HandleUpdate calls PlayerDeath once the icon count
	/// reaches 0.
	/// </summary>
	private void PlayerHit() {
		if(_lifeHud.Count > 0) {
			int _index = _lifeHud.Count - 1;
			RemoveLifeHudHealth(_index);
			EnemiesKilledBeforeHit = 0;
			ResetScoreMulitplierLabel();
		}
		for (int i = 0; i < _pixelExplosionCount; i++) {
			pixelOneParticle.lifetime = RXRandom.Range(0.3f, 1f);
			pixelOneParticle.x = _player[0].x;
			pixelOneParticle.y = _player[0].y;
			pixelOneParticle.speedX = RXRandom.Range(-195f, 195f);
			pixelOneParticle.speedY = RXRandom.Range(-195f, 195f);
			pixelOneParticle.startColor = Color.red;
			pixelOneParticle.endColor = Color.clear;
			pixelOneParticle.startScale = RXRandom.Range(5f, 13f);
			pixelOneParticle.endScale = RXRandom.Range(5f, 13f);
			pixelOneParticle.startRotation = RXRandom.Range(0f, 720f);
			pixelOneParticle.endRotation = RXRandom.Range(0f, 720f);
			fParticleSystem.AddParticle(pixelOneParticle);
		}
		// The background stays red until HandlePlayerReset runs at the end of the 0.2 s spin.
		Futile.instance.camera.backgroundColor = new Color32(82,11,11,255);
		Go.to(_player[0], 0.2f, new TweenConfig().colorProp("color", Color.red).floatProp("rotation", 360).onComplete(HandlePlayerReset));
		MasterAudio.PlaySound("PHit_1");
        ShakeUtil.Go(_hudHolder, 0.5f, 15);
	}
	/// CreateLifeBonusEffect Method
	private void CreateLifeBonusEffect(LifeBonus lifeBonus) {
        Vector2 tPos = _effectHolder.OtherToLocal(lifeBonus, Vector2.zero);
		FSprite sprite = new FSprite("life_bonus_10x10_1");
		_effectHolder.AddChild(sprite);
		sprite.scale = lifeBonus.scale;
		sprite.color = lifeBonus.color;
		sprite.x = tPos.x;
		sprite.y = tPos.y;
		sprite.rotation = lifeBonus.rotation;
        Go.to(sprite, 0.5f, new TweenConfig().floatProp("scale", 10f).floatProp("alpha", 0f).onComplete(HandleExplodeSpriteComplete));
	}
	/// CreateCyanLaserBonusEffect Method
	private void CreateCyanLaserBonusEffect(CyanLaserBonus cyanLaserBonus) {
        Vector2 tPos = _effectHolder.OtherToLocal(cyanLaserBonus, Vector2.zero);
		FSprite sprite = new FSprite("laser_11x11_icon");
		_hudHolder.AddChild(sprite);
		sprite.scale = cyanLaserBonus.scale;
		sprite.color = GMain.instance.aqua;
		sprite.x = tPos.x;
		sprite.y = tPos.y;
		sprite.rotation = cyanLaserBonus.rotation;
		sprite.MoveToFront();
		Go.to(sprite, 0.35f, new TweenConfig().floatProp("scale", 5).floatProp("rotation", 360f + 360f).floatProp("x", -Futile.screen.halfWidth + 100).floatProp("y", (Futile.screen.halfHeight - 250)).onComplete(HandleWeaponBonusComplete));

	}
	/// HandleCyanLaserBonusCollision Method
	private void HandleCyanLaserBonusCollision() {
		_specialWeaponCount = 3;
		Go.to(_specialWeaponButtonRect, 0.5f, new TweenConfig().floatProp("alpha", 1f));
	}
	/// CreateDoubleBulletBonusEffect Method
	private void CreateDoubleBulletBonusEffect(DoubleBulletBonus doubleBulletBonus) {
        Vector2 tPos = _effectHolder.OtherToLocal(doubleBulletBonus, Vector2.zero);
		FSprite sprite = new FSprite("bullet2_11x11_icon");
		_effectHolder.AddChild(sprite);
		sprite.scale = doubleBulletBonus.scale;
		sprite.color = GMain.instance.yellow;
		sprite.x = tPos.x;
		sprite.y = tPos.y;
		sprite.rotation = doubleBulletBonus.rotation;
		Go.to(sprite, 0.5f, new TweenConfig().floatProp("scale", 10).floatProp("alpha", 0f).onComplete(HandleExplodeSpriteComplete));
	}
	/// HandleDoubleBulletBonusCollision Method
	private void HandleDoubleBulletBonusCollision() {
		GMain.instance.weaponType = WeaponType.DoubleBullet;
	}
	/// CreateTripleBulletBonusEffect Method
	private void CreateTripleBulletBonusEffect(TripleBulletBonus tripleBulletBonus) {
        Vector2 tPos = _effectHolder.OtherToLocal(tripleBulletBonus, Vector2.zero);
		FSprite sprite = new FSprite("bullet3_11x11_icon");
		_effectHolder.AddChild(sprite);
		sprite.scale = tripleBulletBonus.scale;
		sprite.color = GMain.instance.yellow;
		sprite.x = tPos.x;
		sprite.y = tPos.y;
		sprite.rotation = tripleBulletBonus.rotation;
		Go.to(sprite, 0.5f, new TweenConfig().floatProp("scale", 10).floatProp("alpha", 0f).onComplete(HandleExplodeSpriteComplete));
	}
	/// HandleTripleBulletBonusCollision Method
	private void HandleTripleBulletBonusCollision() {
		GMain.instance.weaponType = WeaponType.TripleBullet;
	}
	/// CreateScoreCoinBonusEffect Method
	private void CreateScoreCoinBonusEffect(ScoreCoinBonus scoreCoinBonus, bool playerCollision) {
		float _x = scoreCoinBonus.x;
		float _y = scoreCoinBonus.y;
		MasterAudio.PlaySound("Score_b_1");
		if (playerCollision) {
			ScoreCoinBonusParticle label = new ScoreCoinBonusParticle(scoreCoinBonus.color, _x, _y);
            _effectHolder.AddChild(label);
			_scoreCoinBonusParticle.Add(label);
		} else {
			for(int i = 0; i < 5; i++) {
				ScoreCoinBonusParticle label = new ScoreCoinBonusParticle(scoreCoinBonus.color, _x, _y);
                _effectHolder.AddChild(label);
				_scoreCoinBonusParticle.Add(label);
			}
		}
	}
	/// CreateScoreCoinBonusParticleEffect Method
	private void CreateScoreCoinBonusParticleEffect(ScoreCoinBonusParticle scoreCoinBonusParticle) {
        Vector2 tPos = _effectHolder.OtherToLocal(scoreCoinBonusParticle, Vector2.zero);
		FLabel label = new FLabel("phaserbank_font_12", scoreCoinBonusParticle.text);
        _effectHolder.AddChild(label);
		label.scale = scoreCoinBonusParticle.scale;
		label.color = GMain.instance.pink;
		label.x = tPos.x;
		label.y = tPos.y;
		Go.to(label, 0.3f, new TweenConfig().floatProp("rotation", 360f).floatProp("y", label.y + 25f).setEaseType(EaseType.BounceIn));
		Go.to(label, 0.2f, new TweenConfig().setDelay(0.3f).floatProp("scale", label.scale * 2.25f));
		Go.to(label, 1f, new TweenConfig().floatProp("alpha", 0f).onComplete(HandleExplodeFLabelComplete));
	}
	/// CreatePlayerDeathEffect Method
	private void CreatePlayerDeathEffect(Player player) {
        Vector2 tPos = _effectHolder.OtherToLocal(player, Vector2.zero);
		FSprite sprite = new FSprite("player_10x9_1");
		_effectHolder.AddChild(sprite);
		sprite.scale = player.scale;
		sprite.color = player.color;
		sprite.x = tPos.x;
		sprite.y = tPos.y;
		sprite.rotation = player.rotation;
		Go.to(sprite, 2.5f, new TweenConfig().floatProp("x", 0f).floatProp("y", 0f).floatProp("scale", 25).floatProp("alpha", 0f).floatProp("rotation", 1280f).onComplete(HandleExplodeSpriteComplete));
		Go.to(stage, 1.5f, new TweenConfig().setDelay(1.5f).floatProp("alpha", 0f).onComplete(HandleSceneTransition));
	}
	///CreateEndLevelEffect Method
	private void CreateEndLevelEffect() {
		Go.to(_player[0], 2.5f, new TweenConfig().floatProp("x", 0f).floatProp("y", 0f));
		Go.to(stage, 2.5f, new TweenConfig().setDelay(2.5f).floatProp("alpha", 0f).onComplete(HandleSceneTransition));
	}
	/// CleanUp Method
	private void CleanUp() {
        GMain.instance.StopAllCoroutines();
    }
	/// EndLevel
	private void EndLevel() {
        _ready = false;
		GMain.instance.lifeBonusCount = _lifeHud.Count;
		CreateEndLevelEffect();
        CleanUp();
	}
	/// PlayerDeath
	private void PlayerDeath() {
		ClearEnemies();
		CreatePlayerDeathEffect(_player[0]);
		Player player = _player[0];
		player.RemoveFromContainer();
		_player.Remove(player);
		_ready = false;
		GMain.instance.lifeBonusCount = _lifeHud.Count;
		CleanUp();
	}
	/// ClearEnemies
	private void ClearEnemies() {
		for(int i = _enemies.Count -1; i >= 0; i--) {
			GSpriteEnemyGameObject tempEnemy = _enemies [i];
			Go.to(tempEnemy, RXRandom.Range(1f,4f), new TweenConfig().floatProp("y", Futile.screen.halfHeight + 100).setEaseType(EaseType.BackOut).onComplete(HandleGSpriteEnemyGameObjectComplete));
		}
	}

	/// <summary>
	/// Submits the score through Unity's Social API; the callback only logs whether it succeeded.
	/// </summary>
	private void ReportScore(long score, string leaderboardID) {
		Social.ReportScore (score, leaderboardID, (bool success) => {
			Debug.Log(success ? "Reported score successfully" : "Failed to report score");
		});
	}

	/// <summary>
	/// Accuracy is hits / shots × 100, for example 18 hits from 24 shots gives 75. It is skipped
	/// while no shots have been fired, to avoid dividing by zero. Coin hits and each enemy a laser
	/// passes through also count as hits, so the value can go above 100.
	/// </summary>
	private void UpdateAccuracyLabel() {
		if(GMain.instance.shotsFired != 0f) {
			GMain.instance.shotAccuracy = GMain.instance.shotsHit / GMain.instance.shotsFired * 100;
			int rawShotAccuracy = (int)Math.Round(GMain.instance.shotAccuracy);
			_shotAccuracy.text = rawShotAccuracy.ToString();
		}
	}

	/// <summary>
	/// Formats whole seconds as mm:ss, for example 125 gives "02:05".
	/// </summary>
	public static string SecondsToString(int sec) {
		int minutes = sec / 60;
		int seconds = sec % 60;
		return string.Format("{0:00}:{1:00}", minutes, seconds);
	}

	///HandleUpdate

	private void HandleUpdate() {
        HandleOuya();
		pulsator.HandleUpdate ();
		
		frames++;
		float timeNow = Time.realtimeSinceStartup;
		// Example: 12 frames counted over 0.2 s gives an fps of 60.
		if ( timeNow > lastInterval + updateInterval ) {
			fps = frames / (float)(timeNow - lastInterval);
			intFps = (int)fps;
			frames = 0;
			lastInterval = timeNow;
		}
		
		if(_ready) {
            if (!bossBattle) {
                // Kill-count bonuses only outside boss battles; during a boss fight only the timed
                // coroutines drop bonuses.
                if(lifeBonusKillCount >= lifeBonusKillInterval) {
                    if(_lifeHud.Count < 5) {
                        CreateLifeBonus();
                    }
                    lifeBonusKillInterval = RXRandom.Range(55,135);
        		    lifeBonusKillCount = 0;
                }
                if(weaponBonusKillCount >= weaponBonusKillInterval) {
				    if (_specialWeaponCount == 0) { CreateCyanLaserBonus();}
				    weaponBonusKillInterval = RXRandom.Range(58,185);
				    weaponBonusKillCount = 0;
                }
            }
            if(_debug) {
                DebugLineDraw.drawHitBox(_player[0], Color.red);
                DebugLineDraw.drawHitBox(_player[0], Color.red);
                DebugLineDraw.drawRectHitBox(_fireRect, Color.blue);
                DebugLineDraw.drawRectHitBox(_tRect, Color.green);
            }
            if (_player.Count != 0) {
                _player[0].Update();
                GMain.instance.playerX = _player[0].x;
            }
            // PlayerDeath clears _ready, so this runs once. Later steps this frame skip the player
            // loop because _player is now empty.
            if (_lifeHud.Count == 0) {
                PlayerDeath();
            }
            _score.text = GMain.instance.score.ToString("#,##0");
            if(_frameCount % 3 == 0 && _background.Count < 35) {
                CreateBackground();
            }
            // The clock runs only on boss levels. At 0 or below the player dies, and
            // HandleSceneTransition's clock check sends the game to game over.
            if(GMain.instance.level == 9 || GMain.instance.level == 19 || GMain.instance.level == 29 || GMain.instance.level == 39 || GMain.instance.level == 49) {
                _bossTimeLeft -= Time.deltaTime;
                int tSec = (int)_bossTimeLeft;
                if(_bossTimeLeft <= 0) { PlayerDeath(); }
                _bossTime.text = SecondsToString(tSec);
            }
            // The loop runs backwards, so removing items from a list during iteration skips
            // nothing. Enemies, enemy shots, bonuses and coin particles are updated inside this
            // player loop, so they freeze once the player is gone.
            for (int i = _player.Count - 1; i >= 0; i--) {
                Player playerTemp = _player[i];
				Rect playerRect = playerTemp.GetTextureRectRelativeToContainer();
                if (_player.Count == 0) {break;}
                for (int j = _enemies.Count - 1; j >= 0; j--) {
                    GSpriteEnemyGameObject tempEnemy = _enemies[j];
                    if(tempEnemy.active) {
						Rect enemyRect = tempEnemy.GetTextureRectRelativeToContainer();
                        if(RXRectExtensions.CheckIntersect(enemyRect, playerRect)) {
                            // Ramming a normal enemy kills it and marks its grid slot, but costs a
                            // life and scores nothing.
                            if(!tempEnemy.boss) {
                                CreateEnemyDeathEffect(tempEnemy, true);
                                tempEnemy.RemoveFromContainer();
                                tempEnemy.CleanUp();
                                _enemies.Remove(tempEnemy);
                                if(_enemyPatternBreakout != null) { _enemyPatternBreakout[tempEnemy.groupIndex] = 100; }
                                _enemyDict.Remove(tempEnemy.groupIndex);
                                if (_enemyPatternBreakout != null) { CheckBreakoutChance(); }
                                PlayerHit();
                            } else if(tempEnemy.boss) {
                                // hitID remembers the last player or laser that touched the boss,
                                // so a contact that lasts many frames costs only one life, until a
                                // laser hit changes hitID.
                                if (tempEnemy.hitID == 0 || tempEnemy.hitID != playerTemp.thisId) {
                                    tempEnemy.hitID = playerTemp.thisId;
                                    PlayerHit();
                                }
                            }
                        }
                        // Once 8 or fewer enemies remain, every grouped enemy breaks out.
                        if(!tempEnemy.breakoutOfGroup && tempEnemy.groupedMovement && !tempEnemy.boss && _enemies.Count <= 8) {
                            tempEnemy.BreakoutChange = true;
                        }
                    }
                    if(_debug) {
                        DebugLineDraw.drawHitBox(tempEnemy, Color.red);
                    }
                    tempEnemy.Update();                                          
                }
                // Enemy shots: a hit removes the shot and costs a life. Shots below the bottom or
                // past either side limit are removed. Calling List.Remove again on an item already
                // removed returns false and changes nothing.
                for (int j = _enemyWeapons.Count - 1; j >= 0; j--) {
                    GSpriteEnemyWeaponGameObject tempEnemyWeapon = _enemyWeapons[j];
					Rect enemyWeaponRect = tempEnemyWeapon.GetTextureRectRelativeToContainer();
					if (RXRectExtensions.CheckIntersect(enemyWeaponRect, playerRect)) {                           
						tempEnemyWeapon.RemoveFromContainer();                            
						_enemyWeapons.Remove(tempEnemyWeapon);                            
						PlayerHit();
					}
                    if(_debug) {
                        DebugLineDraw.drawHitBox(tempEnemyWeapon, Color.red);
                    }
                    tempEnemyWeapon.Update();
                    if (tempEnemyWeapon.y < -Futile.screen.halfHeight) {                            
                        tempEnemyWeapon.RemoveFromContainer();
                        _enemyWeapons.Remove(tempEnemyWeapon);
                    } else if (tempEnemyWeapon.x < GMain.instance.leftSide) {                            
                        tempEnemyWeapon.RemoveFromContainer();
                        _enemyWeapons.Remove(tempEnemyWeapon);
                    } else if (tempEnemyWeapon.x > GMain.instance.rightSide) {                            
                        tempEnemyWeapon.RemoveFromContainer();
                        _enemyWeapons.Remove(tempEnemyWeapon);
                    }                                          
                }
                // Player pickups by bonus type. Each pickup plays its effect and is removed; a
                // life is only added while fewer than 5 icons exist.
                for (int j = _bonuses.Count - 1; j >= 0; j--) {
                    GSpriteBonusGameObject tempBonus = _bonuses[j];
                    if(tempBonus.active) {
						Rect bonusRect = tempBonus.GetTextureRectRelativeToContainer();
						if (RXRectExtensions.CheckIntersect(bonusRect, playerRect)) {
                            if(tempBonus is ScoreCoinBonus) {
                                ScoreCoinBonus scoreCoinBonus = tempBonus as ScoreCoinBonus;
                                CreateScoreCoinBonusEffect(scoreCoinBonus, true);
                                scoreCoinBonus.RemoveFromContainer();
                                _bonuses.Remove(scoreCoinBonus);
                            } else if(tempBonus is LifeBonus) {
                                LifeBonus lifeBonus = tempBonus as LifeBonus;
                                CreateLifeBonusEffect(lifeBonus);
				                lifeBonus.RemoveFromContainer();
				                _bonuses.Remove(lifeBonus);
				                MasterAudio.PlaySound("Life_bonus");
				                if(_lifeHud.Count < 5) {
					                CreateLifeHudHealth(_currentLifeHudPosX, Futile.screen.halfHeight - 195);
				                }
                            } else if(tempBonus is DoubleBulletBonus) {
                                DoubleBulletBonus doubleBulletBonus = tempBonus as DoubleBulletBonus;
                                CreateDoubleBulletBonusEffect(doubleBulletBonus);
				                doubleBulletBonus.RemoveFromContainer();
				                _bonuses.Remove(doubleBulletBonus);
				                HandleDoubleBulletBonusCollision();
                            } else if(tempBonus is TripleBulletBonus) {
                                TripleBulletBonus tripleBulletBonus = tempBonus as TripleBulletBonus;
                                CreateTripleBulletBonusEffect(tripleBulletBonus);
				                tripleBulletBonus.RemoveFromContainer();
				                _bonuses.Remove(tripleBulletBonus);
				                HandleTripleBulletBonusCollision();
                            } else if(tempBonus is CyanLaserBonus) {
                                CyanLaserBonus cyanLaserBonus = tempBonus as CyanLaserBonus;
                                CreateCyanLaserBonusEffect(cyanLaserBonus);
				                cyanLaserBonus.RemoveFromContainer();
				                _bonuses.Remove(cyanLaserBonus);
				                HandleCyanLaserBonusCollision();
				                MasterAudio.PlaySound("Laser_bonus");
                            }
                        }
                    }
					// Bonuses that fall below the bottom edge are removed.
					if (tempBonus.y < -Futile.screen.halfHeight) {
						tempBonus.RemoveFromContainer();
						_bonuses.Remove(tempBonus);
					}
                    if(_debug) {
                        DebugLineDraw.drawHitBox(tempBonus, Color.red);
                    }
                    tempBonus.Update();
                }
                for (int j = _scoreCoinBonusParticle.Count - 1; j >= 0; j--) {
                    ScoreCoinBonusParticle tempScoreCoinBonusParticle = _scoreCoinBonusParticle[j];
					// Coin particles are labels, so their hit box is built from the text rectangle
					// scaled by the label's scale and moved to its position.
					Rect bonusParticleRect = RXRectExtensions.CloneAndOffset(RXRectExtensions.CloneAndMultiply(tempScoreCoinBonusParticle.textRect, tempScoreCoinBonusParticle.scale), tempScoreCoinBonusParticle.x, tempScoreCoinBonusParticle.y);
					if (RXRectExtensions.CheckIntersect(bonusParticleRect, playerRect)) {
                        CreateScoreCoinBonusParticleEffect(tempScoreCoinBonusParticle);
						tempScoreCoinBonusParticle.RemoveFromContainer();
                        _scoreCoinBonusParticle.Remove(tempScoreCoinBonusParticle);
                        ScoreChange = tempScoreCoinBonusParticle._scoreBonus;
                        MasterAudio.PlaySound("Coin_particle");
					}
					if (tempScoreCoinBonusParticle.y < -Futile.screen.halfHeight) {
						tempScoreCoinBonusParticle.RemoveFromContainer();
						_scoreCoinBonusParticle.Remove(tempScoreCoinBonusParticle);
					}
                    tempScoreCoinBonusParticle.Update();
                }
            }
            // Player shots, checked first against coins and then against enemies. Bullets are used
            // up on a hit; lasers pass through and are only limited by hitID.
            for (int j = _weapons.Count - 1; j >= 0; j--) {
                GSpriteWeaponGameObject tempWeapon = _weapons[j];
                // Refreshes the weapon's vertices before its rectangle is read, so the hit test
                // uses the current size.
                tempWeapon.UpdateLocalVertices();
				Rect tempWeaponRect = tempWeapon.GetTextureRectRelativeToContainer();
                for (int k = _bonuses.Count - 1; k >= 0; k--) {
                    GSpriteBonusGameObject tempBonus = _bonuses[k];
                    if(tempBonus is ScoreCoinBonus && tempBonus.active) {
						Rect bonusRect = tempBonus.GetTextureRectRelativeToContainer();
						if (RXRectExtensions.CheckIntersect(bonusRect, tempWeaponRect)) {
                            ScoreCoinBonus scoreCoinBonus = tempBonus as ScoreCoinBonus;
                            GMain.instance.shotsHit++;
                            CreateScoreCoinBonusEffect(scoreCoinBonus, false);
                            scoreCoinBonus.RemoveFromContainer();
                            _bonuses.Remove(scoreCoinBonus);
                            // A laser that hits a coin keeps going; a bullet is removed.
                            if(tempWeapon.GetType() != typeof(CyanLaser)) {
                                tempWeapon.RemoveFromContainer();
                                _weapons.Remove(tempWeapon);
                            }
                        }
                    }
                }
                for (int k = _enemies.Count - 1; k >= 0; k--) {
                    GSpriteEnemyGameObject tempEnemy = _enemies[k];
                    if(tempEnemy.active) {
						Rect enemyRect;
						if(!tempEnemy.boss) {
							enemyRect = tempEnemy.GetTextureRectRelativeToContainer();
						} else { 
							// The boss hit box is built from its local rectangle scaled by scale
							// minus 3, so at scale 6 it is the size of the sprite drawn at scale
							// 3.
							enemyRect = RXRectExtensions.CloneAndScaleThenOffset(tempEnemy.localRect, tempEnemy.scaleX-3, tempEnemy.scaleY-3, tempEnemy.x, tempEnemy.y);
						}
						DebugLineDraw.drawRectHitBox(enemyRect, Color.green);
						if (RXRectExtensions.CheckIntersect(enemyRect, tempWeaponRect)) {
                            if(tempWeapon is CyanLaser) {
                                CyanLaser cyanLaser = tempWeapon as CyanLaser;
                                // The same laser damages a given enemy once, not once per frame
                                // while they overlap.
                                if(tempEnemy.hitID == 0 || tempEnemy.hitID != cyanLaser.thisId) {
                                    tempEnemy.killHits += cyanLaser.killPower;
                                    tempEnemy.hitID = cyanLaser.thisId;
                                    if(!tempEnemy.boss) {
                                        tempEnemy.rotation = 0f;
                                    }
                                    GMain.instance.shotsHit++;
                                    // Laser kill of a normal enemy: the bonus counters advance,
                                    // the enemy is removed, its grid slot becomes 100, breakout is
                                    // checked, accuracy is updated and the score is paid. Order
                                    // matters: the death effect may reset the grid, so later grid
                                    // writes check for null.
                                    if (tempEnemy.killHits >= tempEnemy.killCount) {
                                        if (!tempEnemy.boss) {
                                            lifeBonusKillCount++;
            							    weaponBonusKillCount++;
            							    CreateEnemyDeathEffect(tempEnemy, true);
            							    tempEnemy.RemoveFromContainer();
                                            tempEnemy.CleanUp();
            							    _enemies.Remove(tempEnemy);
                                            if (_enemyPatternBreakout != null) { _enemyPatternBreakout[tempEnemy.groupIndex] = 100; }
                                            _enemyDict.Remove(tempEnemy.groupIndex);
                                            if (_enemyPatternBreakout != null) { CheckBreakoutChance(); }
                                            UpdateAccuracyLabel();
                                            EnemyScoreCalc(tempEnemy);
                                        } else if (tempEnemy.boss) {
                                            CreateBossPixelEffect(tempEnemy, cyanLaser, true);
                                            if(tempEnemy is EnemyOneBoss) { UpdateBossInfoHudLife(1, tempEnemy.killCount - tempEnemy.killHits); } else
                                            if(tempEnemy is EnemyTwoBoss) { UpdateBossInfoHudLife(2, tempEnemy.killCount - tempEnemy.killHits); } else
                                            if(tempEnemy is EnemyThreeBoss) { UpdateBossInfoHudLife(3, tempEnemy.killCount - tempEnemy.killHits); } else
                                            if(tempEnemy is EnemyFourBoss) { UpdateBossInfoHudLife(4, tempEnemy.killCount - tempEnemy.killHits); } else
                                            if(tempEnemy is EnemyFiveBoss) { UpdateBossInfoHudLife(5, tempEnemy.killCount - tempEnemy.killHits); }
                                            tempEnemy.RemoveFromContainer();
                                            tempEnemy.CleanUp();
                                            _enemies.Remove(tempEnemy);
                                            UpdateAccuracyLabel();
                                            EnemyScoreCalc(tempEnemy);
                                        }
                                    } else {
                                        // Laser hits that do not kill also advance the bonus
                                        // counters and start a spin on normal enemies.
                                        if (!tempEnemy.boss) {
                                            lifeBonusKillCount++;
            								weaponBonusKillCount++;
            								CreateEnemyDeathEffect(tempEnemy, false);
            							} else if(tempEnemy.boss) {
                                            CreateBossPixelEffect(tempEnemy, cyanLaser, false);
                                            if(tempEnemy is EnemyOneBoss) { UpdateBossInfoHudLife(1, tempEnemy.killCount - tempEnemy.killHits); } else
                                            if(tempEnemy is EnemyTwoBoss) { UpdateBossInfoHudLife(2, tempEnemy.killCount - tempEnemy.killHits); } else
                                            if(tempEnemy is EnemyThreeBoss) { UpdateBossInfoHudLife(3, tempEnemy.killCount - tempEnemy.killHits); } else
                                            if(tempEnemy is EnemyFourBoss) { UpdateBossInfoHudLife(4, tempEnemy.killCount - tempEnemy.killHits); } else
                                            if(tempEnemy is EnemyFiveBoss) { UpdateBossInfoHudLife(5, tempEnemy.killCount - tempEnemy.killHits); }
                                            UpdateAccuracyLabel();
                                        }
									}
                                }
                            } else {
                                // Bullet hit: damage and a hit are counted first. A kill removes
                                // both the enemy and the bullet.
                                tempEnemy.killHits += tempWeapon.killPower;
				                GMain.instance.shotsHit++;
				                if (tempEnemy.killHits >= tempEnemy.killCount) {
					                if (!tempEnemy.boss) {
						                lifeBonusKillCount++;
						                weaponBonusKillCount++;
						                CreateEnemyDeathEffect(tempEnemy, true);
						                tempEnemy.RemoveFromContainer();
                                        tempEnemy.CleanUp();
						                _enemies.Remove(tempEnemy);
                                        if (_enemyPatternBreakout != null) { _enemyPatternBreakout[tempEnemy.groupIndex] = 100; }
                                        _enemyDict.Remove(tempEnemy.groupIndex);
                                        if (_enemyPatternBreakout != null) { CheckBreakoutChance(); }
						                tempWeapon.RemoveFromContainer();
						                _weapons.Remove(tempWeapon);
						                UpdateAccuracyLabel();
						                EnemyScoreCalc(tempEnemy);
					                } else if (tempEnemy.rotation != 0) {
						                Bullet bullet = tempWeapon as Bullet; 
						                bullet.ChangeDirection();
					                } else if(tempEnemy.boss) {
                                        CreateBossPixelEffect(tempEnemy, tempWeapon, true);
                                        if(tempEnemy is EnemyOneBoss) { UpdateBossInfoHudLife(1, tempEnemy.killCount - tempEnemy.killHits); } else
                                        if(tempEnemy is EnemyTwoBoss) { UpdateBossInfoHudLife(2, tempEnemy.killCount - tempEnemy.killHits); } else
                                        if(tempEnemy is EnemyThreeBoss) { UpdateBossInfoHudLife(3, tempEnemy.killCount - tempEnemy.killHits); } else
                                        if(tempEnemy is EnemyFourBoss) { UpdateBossInfoHudLife(4, tempEnemy.killCount - tempEnemy.killHits); } else
                                        if(tempEnemy is EnemyFiveBoss) { UpdateBossInfoHudLife(5, tempEnemy.killCount - tempEnemy.killHits); }
                                        tempEnemy.RemoveFromContainer();
                                        tempEnemy.CleanUp();
                                        _enemies.Remove(tempEnemy);
                                        tempWeapon.RemoveFromContainer();
						                _weapons.Remove(tempWeapon);
                                        UpdateAccuracyLabel();
                                        EnemyScoreCalc(tempEnemy);
				                	}
				                } else {
				                	if (!tempEnemy.boss) {
				                		lifeBonusKillCount++;
				                		weaponBonusKillCount++;
				                		CreateEnemyDeathEffect(tempEnemy, false);
					                	tempWeapon.RemoveFromContainer();
					                	_weapons.Remove(tempWeapon);
				                	} else if (tempEnemy.rotation != 0) {
                                        Bullet bullet = tempWeapon as Bullet;
                                        bullet.ChangeDirection();
				                	} else if(tempEnemy.boss) {
                                        CreateBossPixelEffect(tempEnemy, tempWeapon, false);
                                        if(tempEnemy is EnemyOneBoss) { UpdateBossInfoHudLife(1, tempEnemy.killCount - tempEnemy.killHits); } else
                                        if(tempEnemy is EnemyTwoBoss) { UpdateBossInfoHudLife(2, tempEnemy.killCount - tempEnemy.killHits); } else
                                        if(tempEnemy is EnemyThreeBoss) { UpdateBossInfoHudLife(3, tempEnemy.killCount - tempEnemy.killHits); } else
                                        if(tempEnemy is EnemyFourBoss) { UpdateBossInfoHudLife(4, tempEnemy.killCount - tempEnemy.killHits); } else
                                        if(tempEnemy is EnemyFiveBoss) { UpdateBossInfoHudLife(5, tempEnemy.killCount - tempEnemy.killHits); }
                                        UpdateAccuracyLabel();
                                        tempWeapon.RemoveFromContainer();
                                        _weapons.Remove(tempWeapon);
                                    }
					            }
                            }                                       
						}
					}
                }
                
                // Downward shots that can hit the player cost a life on contact. Break leaves the
                // weapon loop once no player is left.
                if(tempWeapon.direction == "down" && tempWeapon.playerCollision) {
                    if (_player.Count == 0) { break; }
                    Player playerToHit = _player[0];
					Rect playerToHitRect = playerToHit.GetTextureRectRelativeToContainer();
                    if(RXRectExtensions.CheckIntersect(tempWeaponRect, playerToHitRect)) {
					    PlayerHit();
					    tempWeapon.RemoveFromContainer();
						_weapons.Remove(tempWeapon);
                    }
                } 
                // Shots leaving the top or bottom are removed, and accuracy is recomputed so
                // misses lower it.
                if (tempWeapon.y >= Futile.screen.halfHeight) {
					UpdateAccuracyLabel();
					tempWeapon.RemoveFromContainer();
					_weapons.Remove(tempWeapon);
				}
				if (tempWeapon.y <= -Futile.screen.halfHeight) {
					UpdateAccuracyLabel();
					tempWeapon.RemoveFromContainer();
					_weapons.Remove(tempWeapon);
				}
                if(_debug) {
                    DebugLineDraw.drawHitBox(tempWeapon, Color.red);
                }
                tempWeapon.Update();
            }
            // Enemies move after all collisions, so this frame's hit tests used their positions
            // from before the move.
            for(int i = _enemies.Count - 1; i >= 0; i--) {
                GSpriteEnemyGameObject tempEnemy = _enemies[i];
                tempEnemy.Move();
            }
        }
        // While not ready, bonuses, player shots and enemy shots are cleared every frame. Coin
        // particles keep animating until they fall off-screen or their life runs out.
        if(!_ready) {
            if(_frameCount % 3 == 0 && _background.Count < 35) {
                CreateBackground();
            }
            for (int k = _bonuses.Count - 1; k >= 0; k--) {
                GSpriteBonusGameObject tempBonus = _bonuses[k];
                tempBonus.RemoveFromContainer();
                _bonuses.Remove(tempBonus);
            }
            for (int j = _weapons.Count - 1; j >= 0; j--) {
                GSpriteWeaponGameObject tempWeapon = _weapons[j];
                tempWeapon.RemoveFromContainer();
                _weapons.Remove(tempWeapon);
            }
            for (int l = _enemyWeapons.Count - 1; l >= 0; l--) {
                GSpriteEnemyWeaponGameObject tempEnemyWeapon = _enemyWeapons[l];
                tempEnemyWeapon.RemoveFromContainer();
                _enemyWeapons.Remove(tempEnemyWeapon);
            }
            for(int i = _scoreCoinBonusParticle.Count - 1; i >= 0; i--) {
                ScoreCoinBonusParticle tempScoreCoinBonusParticle = _scoreCoinBonusParticle[i];
                tempScoreCoinBonusParticle.Update();
                if (tempScoreCoinBonusParticle.y < -Futile.screen.halfHeight) {
                    tempScoreCoinBonusParticle.RemoveFromContainer();
                    _scoreCoinBonusParticle.Remove(tempScoreCoinBonusParticle);
                } else if(tempScoreCoinBonusParticle._life <= 0) {
                    tempScoreCoinBonusParticle.RemoveFromContainer();
                    _scoreCoinBonusParticle.Remove(tempScoreCoinBonusParticle);
                }
            }
        }
        // Background pieces that leave the bottom come back above the top at a random x inside the
        // play area.
        for(int i = _background.Count - 1; i >= 0; i--) {
            Background bgTemp = _background[i];
            bgTemp.Update();
			if (bgTemp.y < -Futile.screen.halfHeight) {
				bgTemp.y = Futile.screen.halfHeight + bgTemp.height;
				bgTemp.x = RXRandom.Range(-Futile.screen.halfWidth + GMain.instance.gameScreenOffset, Futile.screen.halfWidth - GMain.instance.gameScreenOffset);
			}
        }
        // Keyboard fire with the Return key, allowed while at most one shot exists. It sits
        // outside the _ready block and does not read _disableFire.
        if(Input.GetKeyDown(KeyCode.Return) && _weapons.Count <= 1) {
			if(GMain.instance.weaponType == WeaponType.Bullet) { CreateBullet("center", false); }
			if(GMain.instance.weaponType == WeaponType.DoubleBullet) { CreateBullet("left",false); CreateBullet("right",false); }
			if(GMain.instance.weaponType == WeaponType.TripleBullet) { CreateBullet("left",true); CreateBullet("center",true); CreateBullet("right",true); }
			if(GMain.instance.weaponType == WeaponType.CyanLaser) { CreateCyanLaser(); }
		}
		_frameCount++;
	}

    /// <summary>
    /// Gamepad: a left-stick x beyond ±0.1 moves the player at 400 points per second times the
    /// stick value. For example, 0.5 at 60 fps moves about 3.3 points per frame. One face button
    /// fires, and the shoulder button toggles the laser when ammo remains. While the tutorial
    /// window is up or play is paused, the A button closes the window.
    /// </summary>
    private void HandleOuya() {
        _cInputHandler.Update();
		if (_player.Count != 0) {
			if (!GMain.instance.tutorialWindow && _ready) {
				if (_cInputHandler.x_Axis_LeftStick < -0.1) {
					// Multiplying the negative stick value by -1 makes it positive, so the
					// subtraction moves the player left.
					_player [0].x -= (_cInputHandler.x_Axis_LeftStick * -1) * 400f * Time.deltaTime;
					_player [0].Update ();
				} else if (_cInputHandler.x_Axis_LeftStick > 0.1) {
					_player [0].x += _cInputHandler.x_Axis_LeftStick * 400f * Time.deltaTime;
					_player [0].Update ();
				}
				if (_cInputHandler.down_O) { HandleFire (); }
				if (_cInputHandler.down_LB) {if (_specialWeaponCount > 0) {HandleWeaponButtonPress (_specialWeapon);}}
			} else {
				if (_cInputHandler.up_A && _tutorialWindow != null && GMain.instance.tutorialWindow) { ExitTutorialWindow(); }
			}
		}
    }
	
	///HandleMultiTouch method for FMultiTouchableInterface
    public void HandleMultiTouch(FTouch[] touches){
        // && binds tighter than ||, so this reads: ready, and either tutorial segment 1 or 2 or no
        // tutorial at all.
        if(_ready && GMain.instance.tutorialSegement == 1 || _ready && GMain.instance.tutorialSegement == 2 || _ready && !GMain.instance.tutorial) {
            foreach(FTouch touch in touches){
                ///Touch Began Controls
                if(touch.phase == TouchPhase.Began) {
                    Vector2 pos = touch.position;
                    ///Player Touch Control T Section
                    if(_tRect.Contains(pos)) {
                        _lastTouchPos = pos;
                        _lastTouchX = _lastTouchPos.x;
                        _lastTouchY = _lastTouchPos.y;
                        if (!_touchBegan) { _touchBegan = true; }
                    }
                    ///Fire Method
                    if(_fireRect.Contains(pos) && _canFire && !_disableFire) {
                        HandleFire();
                        _canFire = false;
                    }
                }
                if(touch.phase == TouchPhase.Ended) {
                    Vector2 pos = touch.position;
                    if(_fireRect.Contains(pos)) {
                        _canFire = true;
                    }
                }
                ///Touch Moved Controls
                if(touch.phase == TouchPhase.Moved) {
                    Vector2 pos = touch.position;
                    ///Player Touch Control T Section
                    if(_tRect.Contains(pos)) {
                        if (!_touchBegan) {
                            _lastTouchPos = pos;
                            _lastTouchX = _lastTouchPos.x;
                            _lastTouchY = _lastTouchPos.y;
                            _touchBegan = true;
                        }                        
                        if(pos.x > _lastTouchX) {
							_player[0].x += Math.Abs(pos.x - _lastTouchX) * 1.25f;
							_player[0].Update();
						}
						if(pos.x < _lastTouchX) {
							_player[0].x -= Math.Abs(pos.x - _lastTouchX) * 1.25f;
							_player[0].Update();
						}
                        _lastTouchPos = pos;
                        _lastTouchX = _lastTouchPos.x;
                        _lastTouchY = _lastTouchPos.y;
                    }
                    ///Fire Method
                    if(_fireRect.Contains(pos) && _canFire && !_disableFire) {
                        HandleFire();
                        _canFire = false;

                    }
                    ///Reset Player if only one finger
                    if (touches.Length <= 1) {
						_lastTouchPos = pos;
						_lastTouchX = _lastTouchPos.x;
						_lastTouchY = _lastTouchPos.y;
					}
                }
                ///Touch Stationary Controls
                if(touch.phase == TouchPhase.Stationary) {
                    Vector2 pos = touch.position;
                    ///Player Touch Control T Section
                    if(_tRect.Contains(pos)) {
						float X = _player [0].x;
						float Y = _player [0].y;
						_player[0].x = X;
						_player[0].y = Y;
						_player[0].Update();
                    }
                    ///Fire Method
                    if(_fireRect.Contains(pos) && _canFire && !_disableFire) {
                        HandleFire();
                        _canFire = false;
                    }
                }
            }
        }
    }
}
