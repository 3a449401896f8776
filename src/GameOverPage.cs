/*
 * Shows the game-over screen. Start builds a HUD of stat rows whose values come from GMain fields
 * read when the page is constructed, and it starts staggered coroutines that reveal each row and
 * then the total score. It keeps the best score under the "highscore" PlayerPrefs key. In the full
 * game with a stored "lbn" name, it sends that best score to a leaderboard web service, and the
 * Scores and Main Menu buttons appear only after the request ends; otherwise they appear on their
 * own timers. While the page is on stage, HandleUpdate runs every frame to drive controller
 * navigation and to spawn falling Background objects. Choosing an item fades the stage out, and
 * HandleSceneTransition picks the next page from _menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameOverPage : GPage {
	/// <summary>
	/// Tracks which item the controller highlight is on. HandleSceneTransition opens the scores
	/// page for Scores and the title page for anything else.
	/// </summary>
	private enum Menu { None, Scores, Main }
	
	/// <summary>
	/// Counts HandleUpdate calls. It is used modulo 3 to spawn a background every third frame and
	/// modulo 60 to bring the offer window to the front.
	/// </summary>
	private int _frameCount;
	/// <summary>
	/// These initializers read GMain.instance when the page object is constructed, so the values
	/// shown are the game's values at that moment.
	/// </summary>
	private int _breakoutEnemiesKilledScore = GMain.instance.breakoutEnemiesKilled;
	/// <summary>
	/// The level is shown 1-based, so an internal level of 0 displays as 1.
	/// </summary>
	private int _levelScore = GMain.instance.level + 1;
	/// <summary>
	/// The cast truncates toward zero, so an accuracy of 87.9 displays as 87.
	/// </summary>
	private int _shotAccuracyScore = (int)GMain.instance.shotAccuracy;
	private int _lifeBonusScore = GMain.instance.lifeBonusCount;
	private int _bonusScore;
	private int _score;
	/// <summary>
	/// Horizontal inset of both columns. Names slide in to -halfWidth + 100, and values are
	/// right-anchored at halfWidth - 100.
	/// </summary>
	private float _labelMargin = 100.0f;
	private Menu _menu;
	/// <summary>
	/// Gates controller input in HandleOuya. MainMenuButton, EnableMenu or closing the offer window
	/// sets it; choosing an item clears it.
	/// </summary>
	private bool _menuEnabled;
	
	private FLabel _selectLabel = new FLabel(GMain.instance.font1, "select");
	private FLabel _backLabel = new FLabel(GMain.instance.font1, "back");
	private FLabel _navLabel = new FLabel(GMain.instance.font1, "navigate");
	
	private FLabel _waitingLabel = new FLabel(GMain.instance.font1, "posting score...");
	/// <summary>
	/// Debounce so that a held stick switches the item only once. HandleOuya re-arms it only when
	/// the stick reads exactly 0.
	/// </summary>
	private bool _canSwitchMenuItem = true;
	
	private FSprite _ouya_O;
	private FSprite _ouya_LS_UP;
	private FSprite _ouya_LS_DOWN;
	private FSprite _selectionRect;
	
	private InputHandlerPattern _cInputHandler;
	
	private ContextMenu _specialOffer;
	
	private FButton _mainMenuButton; 
	private FButton _scoresButton;
	private FLabel _gameOverLabel; 
	private FLabel _shotAccuracyLabel;
	private FLabel _shotAccuracy;
	private FLabel _breakoutEnemiesKilledLabel;
	private FLabel _breakoutEnemiesKilled;
	private FLabel _levelLabel;
	private FLabel _level;
	private FLabel _lifeBonusLabel;
	private FLabel _lifeBonus;
	private FLabel _bonusLabel;
	private FLabel _bonus;
	private FLabel _newScore;
	private FLabel _playerHighScore;
	private FSliceSprite _scoreBox;
	private FContainer _hudHolder;
	private FContainer _backgroundHolder;

	private List<Background> _background = new List<Background>();

	public GameOverPage() {
	}
	
	/// <summary>
	/// Yields the request until it finishes and logs the response. The success and error branches
	/// both start the two button-reveal coroutines, so the buttons appear even when the post fails.
	/// </summary>
	private IEnumerator WaitForCreateScore(WWW www) {
		yield return www;
		Debug.Log(www.text);
		
		if (www.error == null) {
			GMain.instance.StartCoroutine(ScoresButton());
			GMain.instance.StartCoroutine(MainMenuButton());	
		} else {
			Debug.Log("ERROR");
			GMain.instance.StartCoroutine(ScoresButton());
			GMain.instance.StartCoroutine(MainMenuButton());
		}  
	}

	/// <summary>
	/// Uses the same condition as postsScore in Start. That is why Start skips its own button
	/// timers in this case and leaves the reveal to WaitForCreateScore.
	/// </summary>
	public void CheckPlayerUsername() {
        if (GMain.instance.FullGame() && PlayerPrefs.HasKey("lbn")) {
            CreateScore();
        } 
	}
	
	public void CreateScore() {
		// The URL is the base URL, then publicCode, "/add/", the escaped stored name, "/", and the
		// stored best score. It sends the stored "highscore", not necessarily this run's score.
		string createUrl = GMain.instance.dreamloWebserviceURL + GMain.instance.publicCode + "/add/" + WWW.EscapeURL(PlayerPrefs.GetString("lbn")) + "/" + PlayerPrefs.GetInt("highscore").ToString();

		WWW createWWW = new WWW(createUrl);

		Debug.Log(PlayerPrefs.GetInt("highscore"));

		// Runs on GMain.instance, so the StopAllCoroutines call in CleanUp also ends this wait.
		GMain.instance.StartCoroutine(WaitForCreateScore(createWWW));
	}

	public override void Start() {
		MasterAudio.ChangePlaylistByName("playlist_title_screen");
		
		_cInputHandler = new InputHandlerPattern();
		_cInputHandler.Start();
		
		_menu = Menu.Scores;
		// For example, a bonus of 0 and a game score of 12500 give 12500, which NewScore later
		// shows as "12,500".
		_score = _bonusScore + GMain.instance.score;
		
		// Tweens the whole stage's alpha to 1 over 2 seconds. The two release handlers run the
		// reverse tween to leave the page.
		Go.to(stage, 2.0f, new TweenConfig().floatProp("alpha", 1.0f));

		_backgroundHolder = new FContainer();
		_hudHolder = new FContainer();

		this.AddChild(_backgroundHolder);
		this.AddChild(_hudHolder);

		_hudHolder.scale = 0.0f;

		_gameOverLabel = new FLabel("phaserbank_font_12", "GAME OVER");
		_gameOverLabel.y = 235.0f + GMain.instance.hudOffsetVertical;
		_gameOverLabel.scale = 1.35f;
		_gameOverLabel.color = GMain.instance.red;
		_hudHolder.AddChild(_gameOverLabel);
		
		_breakoutEnemiesKilledLabel = new FLabel("phaserbank_font_12", "BREAKOUT ENEMIES KILLED");
		_breakoutEnemiesKilledLabel.y = 140.0f + GMain.instance.hudOffsetVertical;
		_breakoutEnemiesKilledLabel.anchorX = 0.0f;
		// Name labels start invisible, a full screen width to the left. Their row coroutine makes
		// them opaque and slides them to -halfWidth + _labelMargin.
		_breakoutEnemiesKilledLabel.x = -Futile.screen.halfWidth * 2.0f;
		_breakoutEnemiesKilledLabel.alpha = 0.0f;
		_breakoutEnemiesKilledLabel.scale = 0.65f;
		_breakoutEnemiesKilledLabel.color = GMain.instance.yellow;
		_hudHolder.AddChild(_breakoutEnemiesKilledLabel);
		
		_breakoutEnemiesKilled = new FLabel("phaserbank_font_12", string.Empty);
		_breakoutEnemiesKilled.y = 140.0f + GMain.instance.hudOffsetVertical;
		_breakoutEnemiesKilled.anchorX = 1.0f;
		_breakoutEnemiesKilled.x = Futile.screen.halfWidth - _labelMargin;
		// Values start empty at scale 2.5. The coroutine fills in the text and then shrinks the
		// value to 0.65, so the number appears to drop into place.
		_breakoutEnemiesKilled.scale = 2.5f;
		_breakoutEnemiesKilled.color = GMain.instance.yellow;
		_hudHolder.AddChild(_breakoutEnemiesKilled);
		// Reveal delays cascade down the rows: kills at 1.0 s, level 1.25, accuracy 1.5, life
		// 1.75, bonus 2.0, and the total at 2.5.
		GMain.instance.StartCoroutine(EnemiesKilled(_breakoutEnemiesKilledScore));
		
		_levelLabel = new FLabel("phaserbank_font_12", "LEVEL");
		_levelLabel.y = 100.0f + GMain.instance.hudOffsetVertical;
		_levelLabel.anchorX = 0.0f;
		_levelLabel.x = -Futile.screen.halfWidth * 2.0f;
		_levelLabel.alpha = 0.0f;
		_levelLabel.scale = 0.65f;
		_levelLabel.color = GMain.instance.yellow;
		_hudHolder.AddChild(_levelLabel);
		
		_level = new FLabel("phaserbank_font_12", string.Empty);
		_level.y = 100.0f + GMain.instance.hudOffsetVertical;
		_level.anchorX = 1.0f;
		_level.x = Futile.screen.halfWidth - _labelMargin;
		_level.scale = 2.5f;
		_level.color = GMain.instance.yellow;
		_hudHolder.AddChild(_level);
		GMain.instance.StartCoroutine(EnemyLevel(_levelScore));
		
		_shotAccuracyLabel = new FLabel("phaserbank_font_12", "SHOT ACCURACY");
		_shotAccuracyLabel.y = 60.0f + GMain.instance.hudOffsetVertical;
		_shotAccuracyLabel.anchorX = 0.0f;
		_shotAccuracyLabel.x = -Futile.screen.halfWidth * 2.0f;
		_shotAccuracyLabel.alpha = 0.0f;
		_shotAccuracyLabel.scale = 0.65f;
		_shotAccuracyLabel.color = GMain.instance.yellow;
		_hudHolder.AddChild(_shotAccuracyLabel);
		
		_shotAccuracy = new FLabel("phaserbank_font_12", string.Empty);
		_shotAccuracy.y = 60.0f + GMain.instance.hudOffsetVertical;
		_shotAccuracy.anchorX = 1.0f;
		_shotAccuracy.x = Futile.screen.halfWidth - _labelMargin;
		_shotAccuracy.scale = 2.5f;
		_shotAccuracy.color = GMain.instance.yellow;
		_hudHolder.AddChild(_shotAccuracy);
		GMain.instance.StartCoroutine(ShotAccuracy(_shotAccuracyScore));
		
		_lifeBonusLabel = new FLabel("phaserbank_font_12", "LIFE");
		_lifeBonusLabel.y = 20.0f + GMain.instance.hudOffsetVertical;
		_lifeBonusLabel.anchorX = 0.0f;
		_lifeBonusLabel.x = -Futile.screen.halfWidth * 2.0f;
		_lifeBonusLabel.scale = 0.65f;
		_lifeBonusLabel.alpha = 0.0f;
		_lifeBonusLabel.color = GMain.instance.red;
		_hudHolder.AddChild(_lifeBonusLabel);
		
		_lifeBonus = new FLabel("phaserbank_font_12", string.Empty);
		_lifeBonus.y = 20.0f + GMain.instance.hudOffsetVertical;
		_lifeBonus.anchorX = 1.0f;
		_lifeBonus.x = Futile.screen.halfWidth - _labelMargin;
		_lifeBonus.scale = 2.5f;
		_lifeBonus.color = GMain.instance.red;
		_hudHolder.AddChild(_lifeBonus);
		GMain.instance.StartCoroutine(LifeBonus(_lifeBonusScore));
		
		_bonusLabel = new FLabel("phaserbank_font_12", "BONUS");
		_bonusLabel.y = - 25.0f + GMain.instance.hudOffsetVertical;
		_bonusLabel.anchorX = 0.0f;
		_bonusLabel.x = -Futile.screen.halfWidth * 2.0f;
		_bonusLabel.alpha = 0.0f;
		_bonusLabel.scale = 0.95f;
		_bonusLabel.color = GMain.instance.red;
		_hudHolder.AddChild(_bonusLabel);
		
		_bonus = new FLabel("phaserbank_font_12", string.Empty);
		_bonus.y = -25.0f + GMain.instance.hudOffsetVertical;
		_bonus.anchorX = 1.0f;
		_bonus.x = Futile.screen.halfWidth - _labelMargin;
		_bonus.scale = 2.5f;
		_bonus.color = GMain.instance.red;
		_hudHolder.AddChild(_bonus);
		GMain.instance.StartCoroutine(Bonus(_bonusScore));
		
		_newScore = new FLabel("phaserbank_font_12", string.Empty);
		_newScore.y = - 110.0f + GMain.instance.hudOffsetVertical;
		_newScore.scale = 3.5f;
		_newScore.color = GMain.instance.red;
		_hudHolder.AddChild(_newScore);
		GMain.instance.StartCoroutine(NewScore(_score));
		
		_mainMenuButton = new FButton ("menu_back_transparent", "menu_back_transparent", "switch34");
		_mainMenuButton.y = -235.0f  + GMain.instance.hudOffsetVertical;
		_mainMenuButton.sprite.color = GMain.instance.pink;
		_mainMenuButton.sprite.scaleY = 1.0f;
		_mainMenuButton.sprite.scaleX = 1.5f;
		// The button sprite stays transparent; only the label is revealed later.
		_mainMenuButton.sprite.alpha = 0.0f;
		_mainMenuButton.AddLabel("phaserbank_font_12", "MAIN MENU", GMain.instance.gray);
		_mainMenuButton.label.scale = 3.5f;
		_mainMenuButton.label.alpha = 0.0f;
		_hudHolder.AddChild(_mainMenuButton);
		
		// Without the full game or a stored name no post happens, so the buttons appear on their own
		// timers. Otherwise they wait for the web response.
		bool postsScore = GMain.instance.FullGame() && PlayerPrefs.HasKey("lbn");
		if (!postsScore) {
			GMain.instance.StartCoroutine(MainMenuButton());
		}
		
		_mainMenuButton.SignalPress += HandleButtonPress;
		_mainMenuButton.SignalRelease += HandleMainMenuButtonRelease;
		_mainMenuButton.SignalReleaseOutside += HandleMainMenuButtonRelease;
		// Stays disabled until MainMenuButton enables it 2.25 s after it starts.
		_mainMenuButton.isEnabled = false;
		
		Go.to(_hudHolder, 0.5f, new TweenConfig().floatProp("scale", 1.0f));
		
		// Keeps the best score. If the key is absent, this run's score is stored; otherwise only a
		// larger score replaces it. For example, with 9000 stored, a run of 12000 stores 12000,
		// while a run of 8000 leaves 9000.
		if (!PlayerPrefs.HasKey("highscore")) {
			PlayerPrefs.SetInt("highscore", _score);
		} else if (_score > PlayerPrefs.GetInt("highscore")) {
			PlayerPrefs.SetInt("highscore", _score);
		}

		// Must come after the highscore update, because CreateScore reads the stored best score.
		CheckPlayerUsername();
		
		if (postsScore) {
			// The "posting score..." label fades in over 2 s. ScoresButton later fades it out, and
			// HandleWaitingLabelComplete removes it.
			_waitingLabel.alpha = 0.0f;
			_waitingLabel.scale = 0.3f;
			_waitingLabel.y = - 185.0f + GMain.instance.hudOffsetVertical;
			_waitingLabel.color = GMain.instance.pinkTripper;
			_hudHolder.AddChild(_waitingLabel);
			
			Go.to(_waitingLabel, 2.0f, new TweenConfig().floatProp("alpha", 1.0f));
		}
		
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
		_ouya_LS_DOWN.x= -Futile.screen.halfWidth + 270.0f;
		_ouya_LS_DOWN.y= -Futile.screen.halfHeight - 68.0f;
		_hudHolder.AddChild(_ouya_LS_DOWN);
		
		_ouya_LS_UP = new FSprite("OUYA_LS_UP");
		_ouya_LS_UP.scale = 0.35f;
		_ouya_LS_UP.alpha = 0.0f;
		_ouya_LS_UP.x= -Futile.screen.halfWidth + 235.0f;
		_ouya_LS_UP.y= -Futile.screen.halfHeight - 58.0f;
		_hudHolder.AddChild(_ouya_LS_UP);
		
		_selectLabel.scale = 0.25f;
		_selectLabel.anchorX = 0.0f;
		_selectLabel.alpha = 0.0f;
		_selectLabel.color = GMain.instance.gray;
		_selectLabel.x = Futile.screen.halfWidth - 300.0f;
		_selectLabel.y = -Futile.screen.halfHeight - 60.0f;
		_hudHolder.AddChild(_selectLabel);
		
		_ouya_O = new FSprite("OUYA_O");
		_ouya_O.scale = 0.25f;
		_ouya_O.anchorX = 1.0f;
		_ouya_O.alpha = 0.0f;
		_ouya_O.x = Futile.screen.halfWidth - 300.0f;
		_ouya_O.y = -Futile.screen.halfHeight - 60.0f;
		_hudHolder.AddChild(_ouya_O);
		
		if (!GMain.instance.FullGame()) {
			_selectionRect = CyroToHelpers.CreateRectFSprite(0.0f, -235.0f + GMain.instance.hudOffsetVertical, 0.5f, 0.5f, Futile.screen.width, 0.0f, GMain.instance.gray, 0.2f);
		}
			
		_scoresButton = new FButton ("menu_back_transparent", "menu_back_transparent", "switch34");
		_scoresButton.y = -185.0f + GMain.instance.hudOffsetVertical;
		_scoresButton.sprite.color = GMain.instance.yellow;
		_scoresButton.sprite.scaleY = 1.0f;
		_scoresButton.sprite.scaleX = 1.5f;
		_scoresButton.sprite.alpha = 0.0f;
		_scoresButton.AddLabel("phaserbank_font_12", "scores", GMain.instance.yellow);
		_scoresButton.label.scale = 3.5f;
		_scoresButton.label.alpha = 0.0f;
		_hudHolder.AddChild(_scoresButton);
		
		if (!postsScore) {
			GMain.instance.StartCoroutine(ScoresButton());
		}

		_scoresButton.isEnabled = false;
		
		// The selection bar starts with zero height on the scores row. ScoresButton grows it to
		// 45, and HandleOuya moves it between -185 (yellow, scores) and -235 (gray, main menu).
		_selectionRect = CyroToHelpers.CreateRectFSprite(0.0f, -185.0f + GMain.instance.hudOffsetVertical, 0.5f, 0.5f, Futile.screen.width, 0.0f, GMain.instance.yellow, 0.2f);
		_hudHolder.AddChild(_selectionRect);
		
		// The controller hints start below the bottom edge and rise into view 3.5 s after the page
		// starts. CleanUp sends them back down.
		Go.to(_navLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 60.0f).setEaseType(EaseType.BackOut));
		Go.to(_ouya_LS_DOWN, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 68.0f).setEaseType(EaseType.BackOut));
		Go.to(_ouya_LS_UP, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 58.0f).setEaseType(EaseType.BackOut));
		Go.to(_selectLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 60.0f).setEaseType(EaseType.BackOut));
		Go.to(_ouya_O, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 60.0f).setEaseType(EaseType.BackOut));
		Go.to(_backLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight + 60.0f).setEaseType(EaseType.BackOut));
	}
	
	/// <summary>
	/// Tween completion callback that takes the faded label off its container so it stops drawing.
	/// </summary>
	private void HandleWaitingLabelComplete (AbstractTween tween) {
		FLabel label = (tween as Tween).target as FLabel;
		
		label.RemoveFromContainer();
	}
	
	/// <summary>
	/// Passes the score to Social.ReportScore and logs whether the platform reported success.
	/// </summary>
	private void ReportScore(long score, string leaderboardID) {
		Social.ReportScore (score, leaderboardID, delegate(bool success) {
			Debug.Log (success ? "Reported score successfully" : "Failed to report score");
		});
	}
	
	/// <summary>
	/// Each row coroutine follows the same pattern: wait, fill in the value text, make the name
	/// visible, slide the name in, and shrink the value.
	/// </summary>
	private IEnumerator EnemiesKilled(int number) {
		yield return new WaitForSeconds(1.0f);
		_breakoutEnemiesKilled.text = number.ToString();
		
		_breakoutEnemiesKilledLabel.alpha = 1.0f;
		Go.to(_breakoutEnemiesKilledLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
		Go.to(_breakoutEnemiesKilled, 0.25f, new TweenConfig().floatProp("scale", 0.65f));
	}
	
	private IEnumerator EnemyLevel(int number) {
		yield return new WaitForSeconds(1.25f);
		_level.text = number.ToString();
		
		_levelLabel.alpha = 1.0f;
		Go.to(_levelLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
		Go.to(_level, 0.25f, new TweenConfig().floatProp("scale", 0.65f));
	}
	
	private IEnumerator ShotAccuracy(int number) {
		yield return new WaitForSeconds(1.5f);
		_shotAccuracy.text = number.ToString();
		
		_shotAccuracyLabel.alpha = 1.0f;
		Go.to(_shotAccuracyLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
		Go.to(_shotAccuracy, 0.25f, new TweenConfig().floatProp("scale", 0.65f));
	}	
	
	private IEnumerator LifeBonus(int number) {
		yield return new WaitForSeconds(1.75f);
		_lifeBonus.text = number.ToString();
		
		_lifeBonusLabel.alpha = 1.0f;
		Go.to(_lifeBonusLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
		Go.to(_lifeBonus, 0.25f, new TweenConfig().floatProp("scale", 0.65f));
	}
	
	private IEnumerator Bonus(int number) {
		yield return new WaitForSeconds(2.0f);
		_bonus.text = number.ToString();
		
		_bonusLabel.alpha = 1.0f;
		Go.to(_bonusLabel, 0.25f, new TweenConfig().floatProp("x", -Futile.screen.halfWidth + _labelMargin));
		// The bonus value settles at 0.95 instead of 0.65, matching its larger BONUS label.
		Go.to(_bonus, 0.25f, new TweenConfig().floatProp("scale", 0.95f));
	}	
	
	private IEnumerator NewScore(int number) {
		yield return new WaitForSeconds(2.5f);
		// The "#,##0" format adds thousands separators, so 1234567 becomes "1,234,567" and 0 stays
		// "0".
		_newScore.text = number.ToString("#,##0");
		
		Go.to(_newScore, 0.25f, new TweenConfig().floatProp("scale", 1.5f));
	}
		
	/// <summary>
	/// In the full game, first fades out the waiting label. After 2 s it grows the selection bar,
	/// enables the button and shows its label. After 0.25 s more it starts an endless pulse tagged
	/// 55, which RemoveTweensWithId(55) stops when the selection moves or the page is cleaned up.
	/// </summary>
	private IEnumerator ScoresButton() {
		if (GMain.instance.FullGame()) {
			Go.to(_waitingLabel, 1.5f, new TweenConfig().floatProp("alpha", 0.0f).onComplete(HandleWaitingLabelComplete));
		}
		
		yield return new WaitForSeconds(2.0f);
		Go.to(_selectionRect, 0.15f, new TweenConfig().floatProp("height", 45.0f));
		_scoresButton.isEnabled = true;
		_scoresButton.label.alpha = 1.0f;
		Go.to(_scoresButton.label, 0.25f, new TweenConfig().floatProp("scale", 0.5f));
		
		yield return new WaitForSeconds(0.25f);
		Go.to(_scoresButton.label, 0.35f, new TweenConfig().setDelay(0.25f).floatProp("scale", 0.65f).setIterations(-1).setEaseType(EaseType.BackOut).setId(55));
	}

	private IEnumerator MainMenuButton() {
		yield return new WaitForSeconds(2.25f);
		_mainMenuButton.isEnabled = true;
		_mainMenuButton.label.alpha = 1.0f;
		Go.to(_mainMenuButton.label, 0.25f, new TweenConfig().floatProp("scale", 0.5f));
		// Enables controller input unless this is not the full game and the offer window is open.
		// In that case, closing the window in HandleOuya or calling EnableMenu turns input on
		// instead.
		if (GMain.instance.FullGame() || !GMain.instance.specialOfferWindow) {
			_menuEnabled = true;
		}
	}
	
	/// <summary>
	/// Stops every coroutine on GMain, including pending row reveals, and stops the pulse tween. It
	/// then moves the controller hints back below the screen.
	/// </summary>
	private void CleanUp () {
		GMain.instance.StopAllCoroutines();
		GMain.instance.RemoveTweensWithId(55);
		
		Go.to(_navLabel, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 60.0f).setEaseType(EaseType.BackOut));
		Go.to(_ouya_LS_DOWN, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 68.0f).setEaseType(EaseType.BackOut));
		Go.to(_ouya_LS_UP, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 58.0f).setEaseType(EaseType.BackOut));
		Go.to(_selectLabel, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 60.0f).setEaseType(EaseType.BackOut));
		Go.to(_ouya_O, 0.25f, new TweenConfig().floatProp("alpha", 1.0f).floatProp("y", -Futile.screen.halfHeight - 60.0f).setEaseType(EaseType.BackOut));
	}
	
	/// <summary>
	/// Gives press feedback by shrinking the button slightly and recoloring its sprite.
	/// </summary>
	private void	HandleButtonPress(FButton button) {
		button.scale = 0.9f;
		button.sprite.color = GMain.instance.pink;
	}
	
	/// <summary>
	/// Picks the title page. Both buttons and the controller menu are disabled, so a second press
	/// cannot start another fade and transition.
	/// </summary>
	private void HandleMainMenuButtonRelease(FButton button) {
		_menu = Menu.Main;
		_menuEnabled = false;
		CleanUp();
		
		Go.to(button.label, 0.25f, new TweenConfig().floatProp("scale", 10.0f).floatProp("alpha", 0.0f));
		Go.to(stage, 2.0f, new TweenConfig().floatProp("alpha", 0.0f).onComplete(HandleSceneTransition));
		_mainMenuButton.isEnabled = false;
		_scoresButton.isEnabled = false;
	}
	
	/// <summary>
	/// Leaves _menu unchanged, so the transition uses its current value. HandleOuya calls this only
	/// while _menu is Scores, so the scores page opens.
	/// </summary>
	private void HandleScoresButtonRelease(FButton button) {
		CleanUp();

		Go.to(button.label, 0.25f, new TweenConfig().floatProp("scale", 10.0f).floatProp("alpha", 0.0f));
		Go.to(stage, 2.0f, new TweenConfig().floatProp("alpha", 0.0f).onComplete(HandleSceneTransition));
		_scoresButton.isEnabled = false;
		_mainMenuButton.isEnabled = false;
	}
	
	/// <summary>
	/// Runs when the 2-second stage fade-out ends.
	/// </summary>
	private void HandleSceneTransition(AbstractTween tween) {
		if (_menu == Menu.Scores) {
			GMain.instance.GoToPage( GPageType.ScoresPage );
		} else {
			GMain.instance.GoToPage( GPageType.TitlePage );
		}
	}
	
	/// <summary>
	/// Subscribing here and unsubscribing on removal means HandleUpdate runs only while the page is
	/// on stage.
	/// </summary>
	public override void HandleAddedToStage()  {
		Futile.instance.SignalUpdate += HandleUpdate;
		base.HandleAddedToStage();
	} 
	
	public override void HandleRemovedFromStage() {
		Futile.instance.SignalUpdate -= HandleUpdate;
		base.HandleRemovedFromStage();
	}
	
	/// <summary>
	/// Spawns one Background at a random x across the screen width, 80 units above the top edge.
	/// HandleUpdate removes it once it falls below the bottom edge.
	/// </summary>
	private void CreateBackground () {
		Background background = new Background();
		_backgroundHolder.AddChild(background);
		
		_background.Add(background);

		background.x = RXRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
		background.y = Futile.screen.halfHeight + 80.0f;
	}
	
	/// <summary>
	/// Static helper that fades and shrinks the page's offer window to 0. When the tween completes,
	/// HandleSpecialWindowClose cleans up and removes the window.
	/// </summary>
	public static void ExitSpecialWindow(GameOverPage gameOverPage) {
		Go.to(gameOverPage._specialOffer, 0.35f, new TweenConfig().floatProp("alpha", 0.0f).floatProp("scale", 0.0f).onComplete(HandleSpecialWindowClose));
	}
	
	public static void EnableMenu(GameOverPage gameOverPage) {
		gameOverPage._menuEnabled = true;
	}
	
	private static void HandleSpecialWindowClose(AbstractTween tween) {
		// Gets the window back from the tween's target, because this static callback has no page
		// instance.
		ContextMenu specialOffer = (tween as Tween).target as ContextMenu;
		
		specialOffer.CleanUp();
		specialOffer.RemoveFromContainer();
	}
	
	/// <summary>
	/// Polls the input handler once per frame. Every decision below reads the state from this
	/// Update.
	/// </summary>
	private void HandleOuya() {
		_cInputHandler.Update ();
		
		// A centred stick re-arms switching, so each push moves the selection only once.
		if (_cInputHandler.y_Axis_LeftStick == 0) {
			_canSwitchMenuItem = true;
		}
		
		// When this is not the full game and the offer window is open, U buys, and A closes the
		// window and re-enables input. Every 60 frames the window is moved to the front to keep it
		// above the HUD.
		if (!GMain.instance.FullGame() && GMain.instance.specialOfferWindow) {
			if (_cInputHandler.up_U) {
				GMain.instance.BuyProduct();
			}
			
			if (_cInputHandler.up_A) {
				ExitSpecialWindow(this);
				_menuEnabled = true;
				_canSwitchMenuItem = true;
			}
			
			if (_frameCount % 60 == 0) {
				_specialOffer.MoveToFront();
			}
		}

		if (_canSwitchMenuItem && _menuEnabled) {
			if (_menu == Menu.Scores) {
				// Any deflection beyond 0.5 either way toggles the item. With only two items, up
				// and down do the same thing; for example, a stick reading of -0.7 from Scores
				// moves the selection to Main.
				if (_cInputHandler.y_Axis_LeftStick < -0.5 || _cInputHandler.y_Axis_LeftStick > 0.5) {
					_menu = Menu.Main;
					GMain.instance.RemoveTweensWithId(55);
					// Resets the label that was pulsing, because removing tween 55 leaves it at
					// whatever scale the pulse had reached.
					_scoresButton.label.scale = 0.5f;

					Go.to(_mainMenuButton.label, 0.35f, new TweenConfig().floatProp("scale", 0.65f).setIterations(-1).setEaseType(EaseType.BackOut).setId(55));
					Go.to(_selectionRect, 0.15f, new TweenConfig().floatProp("y", -235.0f + GMain.instance.hudOffsetVertical).colorProp("color", GMain.instance.gray));
					
					_canSwitchMenuItem = false;
				}

				// Pressing O on Scores slides the scores button off to the right, fades the other
				// button, collapses the bar, and then runs the shared release path that fades the
				// stage.
				if (_cInputHandler.up_O) {
					Go.to(_scoresButton, 0.25f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 100.0f).floatProp("alpha", 0.0f).setEaseType(EaseType.BackOut));
					Go.to(_mainMenuButton, 0.1f, new TweenConfig().floatProp("alpha", 0.0f));
					Go.to(_selectionRect, 0.1f, new TweenConfig().setDelay(0.1f).floatProp("height", 0.0f));
					HandleScoresButtonRelease(_scoresButton);
					MasterAudio.PlaySound("Menu_tick");
					
					// Set here because HandleScoresButtonRelease does not clear it, unlike
					// HandleMainMenuButtonRelease.
					_menuEnabled = false;
				}
            } else if (_menu == Menu.Main) {
				if (_cInputHandler.y_Axis_LeftStick < -0.5 || _cInputHandler.y_Axis_LeftStick > 0.5) {
					_menu = Menu.Scores;
					GMain.instance.RemoveTweensWithId(55);
					_mainMenuButton.label.scale = 0.5f;

					Go.to(_scoresButton.label, 0.35f, new TweenConfig().floatProp("scale", 0.65f).setIterations(-1).setEaseType(EaseType.BackOut).setId(55));
					Go.to(_selectionRect, 0.15f, new TweenConfig().floatProp("y", -185.0f + GMain.instance.hudOffsetVertical).colorProp("color", GMain.instance.yellow));
					
					_canSwitchMenuItem = false;
				}
				
				if (_cInputHandler.up_O) {
					Go.to(_mainMenuButton, 0.25f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 100.0f).floatProp("alpha", 0.0f).setEaseType(EaseType.BackOut));
					Go.to(_scoresButton, 0.1f, new TweenConfig().floatProp("alpha", 0.0f));
					Go.to(_selectionRect, 0.1f, new TweenConfig().setDelay(0.1f).floatProp("height", 0.0f));
					HandleMainMenuButtonRelease(_mainMenuButton);
					MasterAudio.PlaySound("Menu_tick");
				}
			}
		}
	}
	
	private void HandleUpdate () {
		HandleOuya();
		
		if (_frameCount % 3 == 0) {
			CreateBackground();
		}

		// Iterates backwards so that removing the current element does not skip the one after it.
		for (int i = _background.Count - 1; i >= 0; i--) {
			Background background = _background[i];
			background.Update();
			
			if (background.y < -Futile.screen.halfHeight) {
				background.RemoveFromContainer();
				_background.Remove( background );
			}
		}
		
		// Incremented after the checks, so the first frame (count 0) spawns a background and also
		// passes the modulo-60 check.
		_frameCount++;
	}
}
