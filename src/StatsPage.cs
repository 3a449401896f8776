/*
 * Shows the end-of-level results screen, adds a bonus to the running score, stores a local high
 * score, may post that high score to a leaderboard web service, and then offers Continue or Main
 * Menu. Start builds every label, sprite and button inside a HUD container and launches timed
 * coroutines on GMain. These reveal the stats between 1 and 2.5 seconds, then enable the buttons
 * once the post completes or is skipped. A choice can come from a button release or from gamepad
 * input polled every frame in HandleUpdate, and both paths end in the same release handlers, which
 * fade the stage and pick the next page from _menu. Tweens tagged with id 55 are the looping pulse
 * on the highlighted button and are cleared whenever the highlight moves or the page exits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

public class StatsPage : GPage
{
    /// <summary>
    /// The item currently highlighted and, after a release, the destination that
    /// HandleSceneTransition reads.
    /// </summary>
    private enum Menu
    {
        None,
        Continue,
        Main
    }
    
    /// <summary>
    /// Field initializers run when the page object is constructed, so these values are a snapshot
    /// of GMain at that moment and are later passed to the reveal coroutines as fixed numbers.
    /// </summary>
    private int _breakoutEnemiesKilledScore = GMain.instance.breakoutEnemiesKilled;
    private int _enemyLevelScore = GMain.instance.level;
    /// <summary>
    /// The int cast drops any fraction, so an accuracy of 87.9 is shown and multiplied as 87.
    /// </summary>
    private int _shotAccuracyScore = (int)GMain.instance.shotAccuracy;
    private int _lifeBonusScore = GMain.instance.lifeBonusCount;
    /// <summary>
    /// Product of four factors, so any factor of zero gives a bonus of zero; for example 12 kills,
    /// accuracy 80, life bonus 3 and level 5 give 12 * 80 * 3 * 5 = 14400, which Start adds to
    /// GMain's score.
    /// </summary>
    private int _bonusScore
        = GMain.instance.breakoutEnemiesKilled * (int)GMain.instance.shotAccuracy * GMain.instance.lifeBonusCount * GMain.instance.level; // Calculates the total score bonus
    /// <summary>
    /// Counts HandleUpdate calls and drives the every-third-frame background spawn.
    /// </summary>
    private int _frameCount;
    /// <summary>
    /// Total after the bonus is added; NewScore shows it and Start compares it with the stored high
    /// score.
    /// </summary>
    private int _score;
    /// <summary>
    /// Horizontal inset for both columns: labels end at the left edge plus this value, and values
    /// are right-aligned at the right edge minus it.
    /// </summary>
    private float _labelMargin = 100;
    private Menu _menu;

    /// <summary>
    /// Gates gamepad handling in HandleOuya; it becomes true only when MainMenuButton finishes, and
    /// the release handlers set it false so a choice is acted on once.
    /// </summary>
    private bool _menuEnabled = false;


    private FSprite _ouya_O;
    private FSprite _ouya_LS_UP;
    private FSprite _ouya_LS_DOWN;
    private FSprite _selectionRect;

    /// <summary>
    /// Polled once per frame by HandleOuya; its stick axis and button flags drive gamepad
    /// navigation.
    /// </summary>
    private InputHandlerPattern _cInputHandler;

    private FButton _continueButton;
    private FButton _mainMenuButton;

    private FLabel _levelComplete;
    private FLabel _shotAccuracyLabel;
    private FLabel _shotAccuracy;
    private FLabel _enemiesKilledLabel;
    private FLabel _enemiesKilled;
    private FLabel _enemyLevelLabel;
    private FLabel _enemyLevel;
    private FLabel _lifeBonusLabel;
    private FLabel _lifeBonus;
    private FLabel _bonusLabel;
    private FLabel _bonus;
    private FLabel _newScore;
    private FLabel _playerHighScore;

    private FSliceSprite _scoreBox;

    /// <summary>
    /// Holds all HUD elements so Start can scale them in together from 0 to 1.
    /// </summary>
    private FContainer _hudHolder;
    /// <summary>
    /// Receives spawned Background objects and draws beneath the HUD because it is added to the
    /// page first.
    /// </summary>
    private FContainer _backgroundHolder;

    /// <summary>
    /// Built at construction time, so GMain.instance.font1 must already be loaded when the page is
    /// created.
    /// </summary>
    private FLabel _selectLabel = new FLabel(GMain.instance.font1, "select");
    private FLabel _backLabel = new FLabel(GMain.instance.font1, "back");
    private FLabel _navLabel = new FLabel(GMain.instance.font1, "navigate");
    /// <summary>
    /// Sits where the Continue button appears and fades in during Start; ContinueButton fades it
    /// out and removes it once the buttons start revealing.
    /// </summary>
    private FLabel _waitingLabel = new FLabel(GMain.instance.font1, "posting score...");

    /// <summary>
    /// Lets one stick deflection move the highlight only once; HandleOuya clears it after a move
    /// and sets it again only when the axis returns to exactly 0.
    /// </summary>
    private bool _canSwitchMenuItem = true;

    /// <summary>
    /// Both outcomes start the same two coroutines, so a failed post still brings up the menu;
    /// with no post, CheckPlayerUsername starts them instead.
    /// </summary>
    IEnumerator WaitForCreateScore(WWW www)
    {
        // Yielding a WWW suspends the coroutine until the request has finished, so text and error
        // are final below.
        yield return www;
        Debug.Log(www.text);
        if (www.error == null)
        {
            GMain.instance.StartCoroutine(ContinueButton());
            GMain.instance.StartCoroutine(MainMenuButton());
        }
        else
        {
            Debug.Log("ERROR");
            GMain.instance.StartCoroutine(ContinueButton());
            GMain.instance.StartCoroutine(MainMenuButton());
        }
    }

    /// <summary>
    /// A score is posted only in the full game and only when a player name is stored under "lbn";
    /// otherwise the buttons are revealed at once.
    /// </summary>
    public void CheckPlayerUsername()
    {
        if (GMain.instance.FullGame() && PlayerPrefs.HasKey("lbn"))
        {
            CreateScore();
        }
        else
        {
            GMain.instance.StartCoroutine(ContinueButton());
            GMain.instance.StartCoroutine(MainMenuButton());
        }
    }

    /// <summary>
    /// Called only from CheckPlayerUsername after the name key check, so GetString("lbn") reads a
    /// stored value here.
    /// </summary>
    public void CreateScore()
    {
        // Posts the stored best score, not necessarily this run's score; with a stored high score
        // of 1200 the path ends in "/add/" + escaped name + "/1200". Escaping keeps spaces and
        // symbols in the name from breaking the path.
        WWW www = new WWW(GMain.instance.dreamloWebserviceURL + GMain.instance.publicCode + "/add/" + WWW.EscapeURL(PlayerPrefs.GetString("lbn")) + "/" + PlayerPrefs.GetInt("highscore").ToString());
        GMain.instance.StartCoroutine(WaitForCreateScore(www));
    }

    /// <summary>
    /// Runs as the page opens; each run adds the bonus to GMain's score, so it must run once per
    /// visit.
    /// </summary>
    public override void Start()
    {
        // The handler is started here, before HandleOuya begins calling its Update each frame.
        _cInputHandler = new InputHandlerPattern();
        _cInputHandler.Start();
        // Continue is highlighted first, matching the selection rectangle placed on the Continue
        // row.
        _menu = Menu.Continue;

        MasterAudio.ChangePlaylistByName("playlist_title_screen", true);
        GMain.instance.weaponType = WeaponType.Bullet;
        GMain.instance.score = GMain.instance.score + _bonusScore;
        _score = GMain.instance.score;

        // Fades the stage in over 2 seconds; the release handlers fade it back out before leaving.
        Go.to(stage, 2.0f, new TweenConfig().floatProp("alpha", 1.0f));

        _backgroundHolder = new FContainer();
        _hudHolder = new FContainer();

        AddChild(_backgroundHolder);
        AddChild(_hudHolder);

        // The HUD starts collapsed, and the tween further down grows it to full size over 0.5
        // seconds.
        _hudHolder.scale = 0.0f;

        // Level 50 is treated as the final level here and in HandleContinueButtonRelease.
        if (GMain.instance.level == 50)
        {
            _levelComplete = new FLabel("phaserbank_font_12", "YOU HAVE WON!");
        }
        else
        {
            _levelComplete = new FLabel("phaserbank_font_12", "LEVEL " + GMain.instance.level.ToString() + " COMPLETE");
        }
        _levelComplete.y = 235 + GMain.instance.hudOffsetVertical;
        _levelComplete.scale = 1.0f;
        _levelComplete.color = GMain.instance.green;
        _hudHolder.AddChild(_levelComplete);

        _enemiesKilledLabel = new FLabel("phaserbank_font_12", "BREAKOUT ENEMIES KILLED");
        _enemiesKilledLabel.y = 140 + GMain.instance.hudOffsetVertical;
        _enemiesKilledLabel.anchorX = 0.0f;
        // Each stat label starts a full screen width left of centre, off screen and invisible,
        // until its coroutine sets alpha and slides it in to the left margin.
        _enemiesKilledLabel.x = -Futile.screen.halfWidth * 2;
        _enemiesKilledLabel.alpha = 0;
        _enemiesKilledLabel.scale = 0.65f;
        _enemiesKilledLabel.color = GMain.instance.yellow;
        _hudHolder.AddChild(_enemiesKilledLabel);

        _enemiesKilled = new FLabel("phaserbank_font_12", string.Empty);
        _enemiesKilled.y = 140 + GMain.instance.hudOffsetVertical;
        _enemiesKilled.anchorX = 1.0f;
        _enemiesKilled.x = Futile.screen.halfWidth - _labelMargin;
        // Values start large and empty; their coroutine sets the text and shrinks them to 0.65.
        _enemiesKilled.scale = 2.5f;
        _enemiesKilled.color = GMain.instance.yellow;
        _hudHolder.AddChild(_enemiesKilled);

        // Reveal coroutines run on GMain with waits of 1.0, 1.25, 1.5, 1.75, 2.0 and 2.5 seconds,
        // so the rows appear top to bottom.
        GMain.instance.StartCoroutine(EnemiesKilled(_breakoutEnemiesKilledScore));

        _enemyLevelLabel = new FLabel("phaserbank_font_12", "BOSS MULTIPLIER");
        _enemyLevelLabel.y = 100 + GMain.instance.hudOffsetVertical;
        _enemyLevelLabel.anchorX = 0.0f;
        _enemyLevelLabel.x = -Futile.screen.halfWidth * 2;
        _enemyLevelLabel.alpha = 0;
        _enemyLevelLabel.scale = 0.65f;
        _enemyLevelLabel.color = GMain.instance.yellow;
        _hudHolder.AddChild(_enemyLevelLabel);

        _enemyLevel = new FLabel("phaserbank_font_12", string.Empty);
        _enemyLevel.y = 100 + GMain.instance.hudOffsetVertical;
        _enemyLevel.anchorX = 1.0f;
        _enemyLevel.x = Futile.screen.halfWidth - _labelMargin;
        _enemyLevel.scale = 2.5f;
        _enemyLevel.color = GMain.instance.yellow;
        _hudHolder.AddChild(_enemyLevel);

        GMain.instance.StartCoroutine(EnemyLevel(_enemyLevelScore));

        _shotAccuracyLabel = new FLabel("phaserbank_font_12", "SHOT ACCURACY");
        _shotAccuracyLabel.y = 60 + GMain.instance.hudOffsetVertical;
        _shotAccuracyLabel.anchorX = 0.0f;
        _shotAccuracyLabel.x = -Futile.screen.halfWidth * 2;
        _shotAccuracyLabel.alpha = 0;
        _shotAccuracyLabel.scale = 0.65f;
        _shotAccuracyLabel.color = GMain.instance.yellow;
        _hudHolder.AddChild(_shotAccuracyLabel);

        _shotAccuracy = new FLabel("phaserbank_font_12", string.Empty);
        _shotAccuracy.y = 60 + GMain.instance.hudOffsetVertical;
        _shotAccuracy.anchorX = 1.0f;
        _shotAccuracy.x = Futile.screen.halfWidth - _labelMargin;
        _shotAccuracy.scale = 2.5f;
        _shotAccuracy.color = GMain.instance.yellow;
        _hudHolder.AddChild(_shotAccuracy);

        GMain.instance.StartCoroutine(ShotAccuracy(_shotAccuracyScore));

        _lifeBonusLabel = new FLabel("phaserbank_font_12", "LIFE");
        _lifeBonusLabel.y = 20 + GMain.instance.hudOffsetVertical;
        _lifeBonusLabel.anchorX = 0.0f;
        _lifeBonusLabel.x = -Futile.screen.halfWidth * 2;
        _lifeBonusLabel.scale = 0.65f; 
        _lifeBonusLabel.alpha = 0;
        _lifeBonusLabel.color = GMain.instance.yellow;
        _hudHolder.AddChild(_lifeBonusLabel);

        _lifeBonus = new FLabel("phaserbank_font_12", string.Empty);
        _lifeBonus.y = 20 + GMain.instance.hudOffsetVertical;
        _lifeBonus.anchorX = 1.0f;
        _lifeBonus.x = Futile.screen.halfWidth - _labelMargin;
        _lifeBonus.scale = 2.5f;
        _lifeBonus.color = GMain.instance.yellow;
        _hudHolder.AddChild(_lifeBonus);

        GMain.instance.StartCoroutine(LifeBonus(_lifeBonusScore));

        _bonusLabel = new FLabel("phaserbank_font_12", "BONUS");
        _bonusLabel.y = -25 + GMain.instance.hudOffsetVertical;
        _bonusLabel.anchorX = 0.0f;
        _bonusLabel.x = -Futile.screen.halfWidth * 2;
        _bonusLabel.alpha = 0;
        // The bonus row is larger and aqua to set it apart from the four factors above it.
        _bonusLabel.scale = 0.95f;
        _bonusLabel.color = GMain.instance.aqua;
        _hudHolder.AddChild(_bonusLabel);

        _bonus = new FLabel("phaserbank_font_12", string.Empty);
        _bonus.y = -25 + GMain.instance.hudOffsetVertical;
        _bonus.anchorX = 1.0f;
        _bonus.x = Futile.screen.halfWidth - _labelMargin;
        _bonus.scale = 2.5f;
        _bonus.color = GMain.instance.aqua;
        _hudHolder.AddChild(_bonus);

        GMain.instance.StartCoroutine(Bonus(_bonusScore));

        _newScore = new FLabel("phaserbank_font_12", string.Empty);
        _newScore.y = -110 + GMain.instance.hudOffsetVertical;
        // Starts at 3.5 and shrinks to 1.5 when NewScore shows the total.
        _newScore.scale = 3.5f;
        _newScore.color = GMain.instance.pink;
        _hudHolder.AddChild(_newScore);

        GMain.instance.StartCoroutine(NewScore(_score));

        _continueButton = new FButton("menu_back_transparent", "menu_back_transparent", "switch34");
        _continueButton.y = -185 + GMain.instance.hudOffsetVertical;
        _continueButton.sprite.color = GMain.instance.yellow;
        _continueButton.sprite.scaleY = 1.0f;
        _continueButton.sprite.scaleX = 1.5f;
        // The button background stays invisible here, so only the label and the selection
        // rectangle show which item is chosen.
        _continueButton.sprite.alpha = 0;
        _continueButton.AddLabel("phaserbank_font_12", "CONTINUE", GMain.instance.green);
        _continueButton.label.scale = 3.5f;
        _continueButton.label.alpha = 0;
        _hudHolder.AddChild(_continueButton);

        _continueButton.SignalPress += HandleButtonPress;
        // Release and release-outside both run the same handler, so sliding off the button before
        // letting go still commits the choice.
        _continueButton.SignalRelease += HandleContinueButtonRelease;
        _continueButton.SignalReleaseOutside += HandleContinueButtonRelease;
        // Disabled until ContinueButton enables it, so touches during the stat reveal do nothing.
        _continueButton.isEnabled = false;

        _mainMenuButton = new FButton("menu_back_transparent", "menu_back_transparent", "switch34");
        _mainMenuButton.y = -235 + GMain.instance.hudOffsetVertical;
        _mainMenuButton.sprite.color = GMain.instance.pink;
        _mainMenuButton.sprite.scaleY = 1.0f;
        _mainMenuButton.sprite.scaleX = 1.5f;
        _mainMenuButton.sprite.alpha = 0;
        _mainMenuButton.AddLabel("phaserbank_font_12", "MAIN MENU", GMain.instance.gray);
        _mainMenuButton.label.scale = 3.5f;
        _mainMenuButton.label.alpha = 0;
        _hudHolder.AddChild(_mainMenuButton);

        _mainMenuButton.SignalPress += HandleButtonPress;
        _mainMenuButton.SignalRelease += HandleMainMenuButtonRelease;
        _mainMenuButton.SignalReleaseOutside += HandleMainMenuButtonRelease;
        // Enabled by MainMenuButton a quarter second after Continue.
        _mainMenuButton.isEnabled = false;

        Go.to(_hudHolder, 0.5f, new TweenConfig().floatProp("scale", 1.0f));

        // The first run stores the current score, and later runs overwrite it only when it is
        // beaten. This must come before CheckPlayerUsername because CreateScore reads "highscore"
        // when it builds the request.
        if (!PlayerPrefs.HasKey("highscore"))
        {
            PlayerPrefs.SetInt("highscore", _score);
        }
        else
        {
            if (_score > PlayerPrefs.GetInt("highscore"))
            {
                PlayerPrefs.SetInt("highscore", _score);
            }
        }

        CheckPlayerUsername();

        // Each controller hint starts at y = -halfHeight - k and invisible, the tweens at the end
        // of Start raise it to -halfHeight + k after 3.5 seconds, and CleanUp sends it back down.
        _navLabel.scale = 0.25f;
        _navLabel.anchorX = 0.0f;
        _navLabel.alpha = 0.0f;
        _navLabel.color = GMain.instance.gray;
        _navLabel.x = -Futile.screen.halfWidth + 292.0f;
        _navLabel.y = -Futile.screen.halfHeight - 60.0f;
        _hudHolder.AddChild(_navLabel);

        _ouya_LS_DOWN = new FSprite("OUYA_LS_DOWN");
        _ouya_LS_DOWN.scale = 0.35f;
        _ouya_LS_DOWN.alpha = 0.0f;
        _ouya_LS_DOWN.x = -Futile.screen.halfWidth + 270.0f;
        _ouya_LS_DOWN.y = -Futile.screen.halfHeight - 68.0f;
        _hudHolder.AddChild(_ouya_LS_DOWN);

        _ouya_LS_UP = new FSprite("OUYA_LS_UP");
        _ouya_LS_UP.scale = 0.35f;
        _ouya_LS_UP.alpha = 0.0f;
        _ouya_LS_UP.x = -Futile.screen.halfWidth + 235.0f;
        _ouya_LS_UP.y = -Futile.screen.halfHeight - 58.0f;
        _hudHolder.AddChild(_ouya_LS_UP);

        _selectLabel.scale = 0.25f;
        _selectLabel.anchorX = 0.0f;
        _selectLabel.alpha = 0.0f;
        _selectLabel.color = GMain.instance.gray;
        _selectLabel.x = Futile.screen.halfWidth - 300;
        _selectLabel.y = -Futile.screen.halfHeight - 60.0f;
        _hudHolder.AddChild(_selectLabel);

        _ouya_O = new FSprite("OUYA_O");
        _ouya_O.scale = 0.25f;
        _ouya_O.anchorX = 1.0f;
        _ouya_O.alpha = 0.0f;
        _ouya_O.x = Futile.screen.halfWidth - 300;
        _ouya_O.y = -Futile.screen.halfHeight - 60.0f;
        _hudHolder.AddChild(_ouya_O);

        _waitingLabel.alpha = 0;
        _waitingLabel.scale = 0.3f;
        _waitingLabel.y = -185 + GMain.instance.hudOffsetVertical;
        _waitingLabel.color = GMain.instance.pinkTripper;
        _hudHolder.AddChild(_waitingLabel);

        Go.to(_waitingLabel, 2.0f, new TweenConfig().floatProp("alpha", 1.0f));

        // Full-width rectangle on the Continue row with height 0, so it is invisible until a
        // height tween grows it to 45.
        _selectionRect = CyroToHelpers.CreateRectFSprite(0, -185 + GMain.instance.hudOffsetVertical, 0.5f, 0.5f, Futile.screen.width, 0, GMain.instance.green, 0.2f);
        _hudHolder.AddChild(_selectionRect);
 
        // Opens the highlight after 3.25 seconds whether or not the post has finished;
        // ContinueButton also tweens it to 45, which changes nothing if it is already open.
        Go.to(_selectionRect, 0.15f, new TweenConfig().setDelay(3.25f).floatProp("height", 45.0f));

        Go.to(_navLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 60.0f).setEaseType(EaseType.BackOut));
        Go.to(_ouya_LS_DOWN, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 68.0f).setEaseType(EaseType.BackOut));
        Go.to(_ouya_LS_UP, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 58.0f).setEaseType(EaseType.BackOut));
        Go.to(_selectLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 60.0f).setEaseType(EaseType.BackOut));
        Go.to(_ouya_O, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 60.0f).setEaseType(EaseType.BackOut));
        Go.to(_backLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 60.0f).setEaseType(EaseType.BackOut));
    }

    /// <summary>
    /// Completion callback for the waiting label's fade-out; the casts rely on the tween being a
    /// Tween whose target is an FLabel, as ContinueButton sets up.
    /// </summary>
    private void HandleWaitingLabelComplete(AbstractTween tween)
    {
        FLabel _tweenLabel = (tween as Tween).target as FLabel;
        _tweenLabel.RemoveFromContainer();
    }

    /// <summary>
    /// Logs whether the platform social service accepted the score; the callback runs when the
    /// report completes.
    /// </summary>
    private void ReportScore(long score, string leaderboardID)
    {
        Social.ReportScore(score, leaderboardID, success =>
        {
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
        });
    }

    // Coroutines that reveal the stats one by one

    IEnumerator EnemiesKilled(int number)
    {
        // The first reveal comes at 1 second, and each later coroutine waits a quarter second
        // longer.
        yield return new WaitForSeconds(1.0f); 
        _enemiesKilled.text = number.ToString();
        _enemiesKilledLabel.alpha = 1.0f;
        // Slides the label from off screen to x = -halfWidth + margin over 0.25 seconds while the
        // value shrinks from 2.5 to 0.65.
        Go.to(_enemiesKilledLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
        Go.to(_enemiesKilled, 0.25f, new TweenConfig().floatProp("scale", 0.65f));
    }

    IEnumerator EnemyLevel(int number)
    {
        yield return new WaitForSeconds(1.25f);
        _enemyLevel.text = (number).ToString();
        _enemyLevelLabel.alpha = 1.0f;
        Go.to(_enemyLevelLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
        Go.to(_enemyLevel, 0.25f, new TweenConfig().floatProp("scale", 0.65f));
    }

    IEnumerator ShotAccuracy(int number)
    {
        yield return new WaitForSeconds(1.5f);
        _shotAccuracy.text = number.ToString();
        _shotAccuracyLabel.alpha = 1.0f;
        Go.to(_shotAccuracyLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
        Go.to(_shotAccuracy, 0.25f, new TweenConfig().floatProp("scale", 0.65f));
    }

    IEnumerator LifeBonus(int number)
    {
        yield return new WaitForSeconds(1.75f);
        _lifeBonus.text = number.ToString();
        _lifeBonusLabel.alpha = 1.0f;
        Go.to(_lifeBonusLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
        Go.to(_lifeBonus, 0.25f, new TweenConfig().floatProp("scale", 0.65f));
    }

    IEnumerator Bonus(int number)
    {
        yield return new WaitForSeconds(2.0f);
        _bonus.text = number.ToString();
        _bonusLabel.alpha = 1.0f;
        Go.to(_bonusLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
        // The bonus value settles at 0.95 instead of 0.65, matching its larger label.
        Go.to(_bonus, 0.25f, new TweenConfig().floatProp("scale", 0.95f));       
    }

    IEnumerator NewScore(int number)
    {
        yield return new WaitForSeconds(2.5f);
        // "#,##0" groups thousands with the current culture's separator and always shows at least
        // one digit, so 14400 prints as 14,400 and 0 as 0.
        _newScore.text = number.ToString("#,##0");
        Go.to(_newScore, 0.25f, new TweenConfig().floatProp("scale", 1.5f));
    }

    IEnumerator ContinueButton()
    {
        // Fades the "posting score..." label out over 1.5 seconds and removes it when the fade
        // completes, clearing the row before the Continue label appears.
        Go.to(_waitingLabel, 1.5f, new TweenConfig().floatProp("alpha", 0.0f).onComplete(HandleWaitingLabelComplete));
        // Counted from when the post finishes or is skipped, not from Start.
        yield return new WaitForSeconds(2f);
        Go.to(_selectionRect, 0.15f, new TweenConfig().floatProp("height", 45.0f));
        _continueButton.isEnabled = true;
        _continueButton.label.alpha = 1f;
        Go.to(_continueButton.label, 0.25f, new TweenConfig().floatProp("scale", 0.5f));
        yield return new WaitForSeconds(0.25f);
        // Tagged 55 and repeating without end, so HandleOuya and CleanUp can stop it by that id.
        // The extra wait plus the delay let the shrink to 0.5 finish before the pulse starts.
        Go.to(_continueButton.label, 0.35f, new TweenConfig().setDelay(0.25f).floatProp("scale", 0.65f).setIterations(-1).setEaseType(EaseType.BackOut).setId(55));
    }

    IEnumerator MainMenuButton()
    {
        // Fires 0.25 seconds after Continue is enabled; _menuEnabled is set last, so gamepad input
        // starts only once both buttons are live.
        yield return new WaitForSeconds(2.25f);
        _mainMenuButton.isEnabled = true;
        _mainMenuButton.label.alpha = 1f;
        Go.to(_mainMenuButton.label, 0.25f, new TweenConfig().floatProp("scale", 0.5f));
        _menuEnabled = true;
    }

    // Handle clean up

    private void CleanUp()
    {
        // Stops every coroutine running on GMain: the reveal, button and post-wait coroutines
        // started by this page, and any others GMain is running.
        GMain.instance.StopAllCoroutines();
        // Ends the looping highlight pulse so it does not keep running on a label that is being
        // tweened away.
        GMain.instance.RemoveTweensWithId(55);
        // Sends the controller hints back below the bottom edge, to the positions they started
        // from in Start.
        Go.to(_navLabel, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 60.0f).setEaseType(EaseType.BackOut));
        Go.to(_ouya_LS_DOWN, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 68.0f).setEaseType(EaseType.BackOut));
        Go.to(_ouya_LS_UP, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 58.0f).setEaseType(EaseType.BackOut));
        Go.to(_selectLabel, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 60.0f).setEaseType(EaseType.BackOut));
        Go.to(_ouya_O, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 60.0f).setEaseType(EaseType.BackOut));
    }

    // Button handlers

    private void HandleButtonPress(FButton button)
    {
        // The button keeps the 0.9 scale and pink sprite, because nothing on this page restores
        // them and release leaves the page.
        button.scale = 0.90f;
        button.sprite.color = GMain.instance.pink;
    }

    private void HandleContinueButtonRelease(FButton button)
    {
        // At level 50 the game is won, so Continue returns to the title page. The menu is turned
        // off so no further press starts the transition again.
        _menu = GMain.instance.level == 50 ? Menu.Main : Menu.Continue;
        _menuEnabled = false;
        CleanUp();
        Go.to(button.label, 0.25f, new TweenConfig().floatProp("scale", 10.0f).floatProp("alpha", 0.0f));
        // The page changes only when this 2-second fade completes, through HandleSceneTransition.
        Go.to(stage, 2.0f, new TweenConfig().floatProp("alpha", 0.0f).onComplete(HandleSceneTransition));
        // Disabled after the choice so a second release cannot start another fade.
        _continueButton.isEnabled = false;
    }

    private void HandleMainMenuButtonRelease(FButton button)
    {
        // Main Menu always leads to the title page.
        _menu = Menu.Main;
        _menuEnabled = false;
        CleanUp();
        Go.to(button.label, 0.25f, new TweenConfig().floatProp("scale", 10.0f).floatProp("alpha", 0.0f));
        Go.to(stage, 2.0f, new TweenConfig().floatProp("alpha", 0.0f).onComplete(HandleSceneTransition));
        _mainMenuButton.isEnabled = false;
    }

    /// <summary>
    /// Runs when the stage fade-out ends and reads _menu, which the release handler set just before
    /// starting the fade.
    /// </summary>
    private void HandleSceneTransition(AbstractTween tween)
    {
        if (_menu == Menu.Continue)
        {
            // Set before switching pages, so the in-game page can tell it was entered from here.
            GMain.instance.startedFromStatsPage = true;
            GMain.instance.GoToPage(GPageType.InGamePage);
        }
        else
        {
            GMain.instance.GoToPage(GPageType.TitlePage);
        }
    }

    // Add update loop

    public override void HandleAddedToStage()
    {
        // HandleUpdate runs every frame only while the page is on stage; the matching removal
        // below stops it once the page leaves.
        Futile.instance.SignalUpdate += HandleUpdate;
        base.HandleAddedToStage();
    }

    // Remove from update loop

    public override void HandleRemovedFromStage()
    {
        Futile.instance.SignalUpdate -= HandleUpdate;
        base.HandleRemovedFromStage();
    }

    // Create background

    private List<Background> _background = new List<Background>();

    private void CreateBackground()
    {
        Background background = new Background();
        _backgroundHolder.AddChild(background);
        _background.Add(background);
        // Each new background spawns at a random x across the screen width, 80 units above the top
        // edge.
        background.x = RXRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
        background.y = Futile.screen.halfHeight + 80.0f;
    }

    // OUYA

    void HandleOuya()
    {
        // Input state is refreshed each frame before any checks, even while the menu is disabled.
        _cInputHandler.Update();

        if (_menuEnabled)
        {
            // Allow the menu item to be switched by checking left stick negative and positive values

            if (_cInputHandler.y_Axis_LeftStick == 0)
            {
                _canSwitchMenuItem = true;
            }

            if (_canSwitchMenuItem)
            {
                if (_menu == Menu.Continue)
                {
                    // Any deflection past 0.5 in either direction toggles the highlight, since
                    // there are only two items; a deflection of 0.3 does nothing.
                    if (_cInputHandler.y_Axis_LeftStick < -0.5 || _cInputHandler.y_Axis_LeftStick > 0.5)
                    {
                        _menu = Menu.Main;
                        GMain.instance.RemoveTweensWithId(55);
                        _continueButton.label.scale = 0.5f;
                        // Moves the pulse to Main Menu and slides the grey highlight to its row at
                        // -235.
                        Go.to(_mainMenuButton.label, 0.35f, new TweenConfig().floatProp("scale", 0.65f).setIterations(-1).setEaseType(EaseType.BackOut).setId(55));
                        Go.to(_selectionRect, 0.15f, new TweenConfig().floatProp("y", -235 + GMain.instance.hudOffsetVertical).colorProp("color", GMain.instance.gray));
                        _canSwitchMenuItem = false;
                    }

                    // up_O confirms the highlighted item and goes through the same release handler
                    // as a click.
                    if (_cInputHandler.up_O)
                    {
                        // Continue flies off to the right while Main Menu fades and the highlight
                        // collapses, alongside the handler's stage fade.
                        Go.to(_continueButton, 0.25f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 100f).floatProp("alpha", 0.0f).setEaseType(EaseType.BackOut));
                        Go.to(_mainMenuButton, 0.1f, new TweenConfig().floatProp("alpha", 0.0f));
                        Go.to(_selectionRect, 0.1f, new TweenConfig().setDelay(0.1f).floatProp("height", 0.0f));

                        // At level 50 the handler turns Continue into a return to the title page.
                        HandleContinueButtonRelease(_continueButton);
                        MasterAudio.PlaySound("Menu_tick");
                    }
                }
                else if (_menu == Menu.Main)
                {
                    if (_cInputHandler.y_Axis_LeftStick < -0.5 || _cInputHandler.y_Axis_LeftStick > 0.5)
                    {
                        _menu = Menu.Continue;
                        GMain.instance.RemoveTweensWithId(55);
                        _mainMenuButton.label.scale = 0.5f;
                        Go.to(_continueButton.label, 0.35f, new TweenConfig().floatProp("scale", 0.65f).setIterations(-1).setEaseType(EaseType.BackOut).setId(55));
                        // Mirrors the Continue branch: the pulse and the green highlight return to
                        // the row at -185.
                        Go.to(_selectionRect, 0.15f, new TweenConfig().floatProp("y", -185 + GMain.instance.hudOffsetVertical).colorProp("color", GMain.instance.green));
                        _canSwitchMenuItem = false;
                    }

                    if (_cInputHandler.up_O)
                    {
                        Go.to(_mainMenuButton, 0.25f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 100f).floatProp("alpha", 0.0f).setEaseType(EaseType.BackOut));
                        Go.to(_continueButton, 0.1f, new TweenConfig().floatProp("alpha", 0.0f));
                        Go.to(_selectionRect, 0.1f, new TweenConfig().setDelay(0.1f).floatProp("height", 0.0f));
                        // The release handler turns _menuEnabled off, so a held button does not
                        // trigger again on the next frame.
                        HandleMainMenuButtonRelease(_mainMenuButton);
                        MasterAudio.PlaySound("Menu_tick");
                    }
                }
            }
        }
    }


    // Game loop

    private void HandleUpdate()
    {
        HandleOuya();

        // Spawns on frames 0, 3, 6 and so on, one background for every three updates.
        if (_frameCount % 3 == 0)
        {
            CreateBackground();
        }

        // Walks backward so that removing the current entry does not skip the next one.
        for (int i = _background.Count - 1; i >= 0; i--)
        {
            Background background = _background[i];
            background.Update();
            // Once its y is below the bottom edge, a background is removed from both the display
            // and the list.
            if (background.y < -Futile.screen.halfHeight)
            {
                background.RemoveFromContainer();
                _background.Remove(background);
            }
        }

        _frameCount++;
    }
}
