/*
 * Drives the title screen: Start resets the shared game state in GMain, builds the HUD and footer
 * hints, and animates them in, while HandleUpdate, hooked to the per-frame signal only while the
 * page is on stage, reads controller input and scrolls background pieces. Stick input moves a
 * wrapping selection over three rows, and a confirm press, like a button release, records the
 * choice in _menu, fades the stage out and lets HandleSceneTransition pick the next page. Once the
 * HUD intro finishes, leaderboard scores are fetched over the web and shown in a scrolling ticker.
 * In trial mode a coroutine polls receipts, then RemoveLock slides the lock banner away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;
public class TitlePage : GPage {

	// Private Instance variables
	private int _frameCount;
	private FButton _startButton;
	private FButton _controlsButton;
	private FButton _highScoreButton;
	/// <summary>
	/// These label initializers run during construction, so GMain.instance and its font1 must
	/// already exist before a TitlePage is created.
	/// </summary>
	private FLabel _selectLabel = new FLabel(GMain.instance.font1, "select");
	private FLabel _purchaseLabel = new FLabel(GMain.instance.font1, "Purchase");
	private FLabel _navLabel = new FLabel(GMain.instance.font1, "navigate");
	private FLabel _trialLabel = new FLabel(GMain.instance.font1, "Locked");
	private FLabel _title;
	/// <summary>
	/// Starts empty; the print methods append one entry at a time, and TickerUpdate scrolls it
	/// right to left.
	/// </summary>
	private FLabel _highScoreTicker = new FLabel(GMain.instance.font1, string.Empty);
	private FSprite _ouya_O;
	private FSprite _ouya_U;
	private FSprite _ouya_LS_UP;
	private FSprite _ouya_LS_DOWN;
	/// <summary>
	/// Translucent highlight behind the chosen row; HandleOuya moves it to y 0, -75 or -150 to
	/// match the button rows.
	/// </summary>
	private FSprite _selectionRect;
	private FSprite _trialRect;
	/// <summary>
	/// Keeps CheckPurchased polling; HandleSceneTransition clears it so the loop ends when the page
	/// is left.
	/// </summary>
	private bool CHECK_PURCHASES = false;
	private InputHandlerPattern _cInputHandler;
	/// <summary>
	/// Current highlighted row; the release handlers also set it, and HandleSceneTransition reads
	/// it to choose the next page.
	/// </summary>
	private Menu _menu = Menu.None;
	/// <summary>
	/// Latch that allows one row change per stick push; HandleOuya sets it back only when the
	/// stick's y axis reads exactly 0.
	/// </summary>
	private bool _canSwitchMenuItem = true;
	/// <summary>
	/// CleanUp and the button handlers clear this so no further stick or confirm input is taken
	/// while the page fades out.
	/// </summary>
	private bool _menuEnabled = true;
	private ContextMenu _specialOffer;
	private FContainer _hudHolder;
	/// <summary>
	/// Added to the page before _hudHolder, so the falling background is drawn behind the menu.
	/// </summary>
	private FContainer _backgroundHolder;
	private List<Background> _background = new List<Background>();

	/// <summary>
	/// None is only the initial value; Start sets Start before any input is read.
	/// </summary>
	private enum Menu {
		None,
		Start,
		Tutorial,
		Scores
	}

	public TitlePage() {

	}

	/// <summary>
	/// Setup lives here rather than in the constructor; the footer tweens all wait 1 second, so
	/// they arrive after the HUD has grown in.
	/// </summary>
	public override void Start() {

		_cInputHandler = new InputHandlerPattern();

		_cInputHandler.Start();

		_menu = Menu.Start;

		// The polling coroutine runs on GMain.instance, not on this page, so it keeps running
		// until its loop condition fails.
		if (!GMain.instance.FullGame()) {

			CHECK_PURCHASES = true;

			GMain.instance.StartCoroutine(CheckPurchased());

		}

		MasterAudio.ChangePlaylistByName("playlist_title_screen", true);

		// Resets the run-wide values so a new game begins from a clean state whatever the previous
		// run left behind.
		GMain.instance.weaponType = WeaponType.Bullet;
		GMain.instance.score = 0;
		GMain.instance.level = 0;
		GMain.instance.shotsFired = 0;
		GMain.instance.shotsHit = 0;
		GMain.instance.shotAccuracy = 0;
		GMain.instance.lifeBonusCount = 0;
		GMain.instance.breakoutEnemiesKilled = 0;
		GMain.instance.tutorialSegement = 0;
		GMain.instance.tutorialWait = false;
		GMain.instance.startedFromStatsPage = false;
		GMain.instance.maxEnemyOneBossScore = 50000;
		GMain.instance.maxEnemyTwoBossScore = 100000;
		GMain.instance.maxEnemyThreeBossScore = 150000;
		GMain.instance.maxEnemyFourBossScore = 250000;
		GMain.instance.maxEnemyFiveBossScore = 500000;

		stage.alpha = 1;

		_backgroundHolder = new FContainer();

		_hudHolder = new FContainer();
		AddChild(_backgroundHolder);
		AddChild(_hudHolder);

		// The HUD starts at scale 0 and the tween further down grows it to 1 after a 0.2 second
		// delay.
		_hudHolder.scale = 0;

		_title = new FLabel("phaserbank_font_12", "GALAXOID");
		_title.y = 150;
		_title.scale = 2.5f;
		_title.color = GMain.instance.green;
		_hudHolder.AddChild(_title);

		_startButton = new FButton("menu_back_transparent", "menu_back_transparent", "switch34");
		_startButton.sprite.color = Color.white;
		_startButton.sprite.scaleY = 0.8f;
		_startButton.sprite.scaleX = 1.0f;
		_startButton.sprite.alpha = 0;
		_startButton.AddLabel("phaserbank_font_12", "start", GMain.instance.yellow);
		_startButton.label.scale = 1.0f;
		// Pulses the start label to 1.2 forever (-1 iterations) after 1 second; id 55 marks it so
		// RemoveTweensWithId(55) can stop whichever row is pulsing.
		Go.to(_startButton.label, 0.35f, new TweenConfig()
            .setDelay(1)
            .floatProp("scale", 1.2f)
			.setIterations(-1) 
			.setEaseType(EaseType.BackOut)
            .setId(55));
		_hudHolder.AddChild(_startButton);
		// Press shrinks the button; release and release-outside both confirm the choice, so
		// dragging off the button still selects it.
		_startButton.SignalPress += HandleButtonPress;
		_startButton.SignalRelease += HandleStartButtonRelease;
		_startButton.SignalReleaseOutside += HandleStartButtonRelease;

		_controlsButton = new FButton("menu_back_transparent", "menu_back_transparent", "switch34");
		// Rows sit 75 units apart: start at 0, guide at -75, scores at -150.
		_controlsButton.y = -75f;
		_controlsButton.sprite.color = Color.white;
		_controlsButton.sprite.scaleY = 0.8f;
		_controlsButton.sprite.scaleX = 1.2f;
		_controlsButton.sprite.alpha = 0;
		_controlsButton.AddLabel("phaserbank_font_12", "guide", GMain.instance.pink);
		_controlsButton.label.scale = 1.0f;
		_hudHolder.AddChild(_controlsButton);
		_controlsButton.SignalPress += HandleButtonPress;
		_controlsButton.SignalRelease += HandleControlsButtonRelease;
		_controlsButton.SignalReleaseOutside += HandleControlsButtonRelease;

		_highScoreButton = new FButton("menu_back_transparent", "menu_back_transparent", "switch34");
		_highScoreButton.y = -150f;
		_highScoreButton.sprite.color = Color.white;
		_highScoreButton.sprite.scaleY = 0.8f;
		_highScoreButton.sprite.scaleX = 1.2f;
		_highScoreButton.sprite.alpha = 0;
		_highScoreButton.AddLabel("phaserbank_font_12", "scores", GMain.instance.aqua);
		_highScoreButton.label.scale = 1.0f;
		_hudHolder.AddChild(_highScoreButton);
		_highScoreButton.SignalPress += HandleButtonPress;
		_highScoreButton.SignalRelease += HandleHighScoreButtonRelease;
		_highScoreButton.SignalReleaseOutside += HandleHighScoreButtonRelease;

		// The first two branches are the same; only in the last case, a trial with the special
		// offer window set, is HandleHudReady not attached, so no leaderboard fetch starts.
		if (GMain.instance.FullGame()) {
			Go.to(_hudHolder, 0.75f, new TweenConfig().setDelay(0.2f).floatProp("scale", 1).setEaseType(EaseType.BackOut).onComplete(HandleHudReady));
		} else if (!GMain.instance.FullGame() && !GMain.instance.specialOfferWindow) {
			Go.to(_hudHolder, 0.75f, new TweenConfig().setDelay(0.2f).floatProp("scale", 1).setEaseType(EaseType.BackOut).onComplete(HandleHudReady));
		} else {
			Go.to(_hudHolder, 0.75f, new TweenConfig().setDelay(0.2f).floatProp("scale", 1).setEaseType(EaseType.BackOut) );	
		}

		_navLabel.scale = 0.25f;
		_navLabel.anchorX = 0.0f;
		_navLabel.alpha = 0.0f;
		_navLabel.color = GMain.instance.gray;
		// Footer hints start 60 units below the bottom edge and are tweened up to 60 above it, so
		// they slide into view.
		_navLabel.x = -Futile.screen.halfWidth + 175;
		_navLabel.y = -Futile.screen.halfHeight - 60;
		_hudHolder.AddChild(_navLabel);

		_ouya_LS_DOWN = new FSprite("OUYA_LS_DOWN");
		_ouya_LS_DOWN.scale = 0.35f;
		_ouya_LS_DOWN.alpha = 0.0f;
		_ouya_LS_DOWN.x = -Futile.screen.halfWidth + 115;
		_ouya_LS_DOWN.y = -Futile.screen.halfHeight - 68;
		_hudHolder.AddChild(_ouya_LS_DOWN);

		_ouya_LS_UP = new FSprite("OUYA_LS_UP");
		_ouya_LS_UP.scale = 0.35f;
		_ouya_LS_UP.alpha = 0.0f;
		_ouya_LS_UP.x = -Futile.screen.halfWidth + 153;
		_ouya_LS_UP.y = -Futile.screen.halfHeight - 58;
		_hudHolder.AddChild(_ouya_LS_UP);

		_selectLabel.scale = 0.25f;
		_selectLabel.anchorX = 0.0f;
		_selectLabel.alpha = 0.0f;
		_selectLabel.color = GMain.instance.gray;
		_selectLabel.x = -20;
		_selectLabel.y = -Futile.screen.halfHeight - 60;
		_hudHolder.AddChild(_selectLabel);

		_ouya_O = new FSprite("OUYA_O");
		_ouya_O.scale = 0.25f;
		_ouya_O.anchorX = 1;
		_ouya_O.alpha = 0.0f;
		_ouya_O.x = -20;
		_ouya_O.y = -Futile.screen.halfHeight - 60;
		_hudHolder.AddChild(_ouya_O);

		_selectionRect = CyroToHelpers.CreateRectFSprite(0, 0, 0.5f, 0.5f, Futile.screen.width, 0, GMain.instance.yellow, 0.2f);
		_hudHolder.AddChild(_selectionRect);

		// After 0.75 seconds the highlight opens to a height of 75 around the start row at y 0.
		Go.to(_selectionRect, 0.15f, new TweenConfig().setDelay(0.75f).floatProp("height", 75));

		// The ticker begins 100 units past the right edge, the same x that TickerUpdate wraps back
		// to.
		_highScoreTicker.x = Futile.screen.halfWidth + 100;
		_highScoreTicker.y = -235;
		_highScoreTicker.anchorX = 0.0f;
		_highScoreTicker.scale = 0.3f;
		_highScoreTicker.alpha = 0.0f;
		_highScoreTicker.color = GMain.instance.yellow;
		_hudHolder.AddChild(_highScoreTicker);

		if (!GMain.instance.FullGame()) {

			// The trial banner starts off to the right and is tweened in to x = halfWidth - 150
			// while widening to 300 and growing to 50 high.
			_trialRect = CyroToHelpers.CreateRectFSprite(Futile.screen.halfWidth + 300 + GMain.instance.hudOffsetHorizontal, -235, 0.5f, 0.5f, Futile.screen.width, 0, GMain.instance.pinkTripper, 0.5f);
			_hudHolder.AddChild(_trialRect);

			Go.to(_trialRect, 0.15f, new TweenConfig().setDelay(0.75f).floatProp("height", 50).floatProp("width", 300).floatProp("x", Futile.screen.halfWidth - 150));

			_trialLabel.scale = 0.75f;
			_trialLabel.anchorX = 0;
			_trialLabel.alpha = 0;
			_trialLabel.color = GMain.instance.yellow;
			_trialLabel.x = Futile.screen.halfWidth - 275;
			_trialLabel.y = -235;

			_hudHolder.AddChild(_trialLabel);

			Go.to(_trialLabel, 0.15f, new TweenConfig().setDelay(0.85f).floatProp("alpha", 1));

			_ouya_U = new FSprite("OUYA_U");
			_ouya_U.scale = 0.25f;
			_ouya_U.alpha = 0;
			_ouya_U.anchorX = 1;
			_ouya_U.x = Futile.screen.halfWidth - 175;
			_ouya_U.y = -Futile.screen.halfHeight - 60;
			_hudHolder.AddChild(_ouya_U);

			Go.to(_ouya_U, 0.25f, new TweenConfig().setDelay(1f).floatProp("alpha", 1).floatProp("y", -Futile.screen.halfHeight + 60).setEaseType(EaseType.BackOut));

			_purchaseLabel.scale = 0.25f;
			_purchaseLabel.anchorX = 0.0f;
			_purchaseLabel.alpha = 0.0f;
			_purchaseLabel.color = GMain.instance.gray;
			_purchaseLabel.x = Futile.screen.halfWidth - 175;
			_purchaseLabel.y = -Futile.screen.halfHeight - 60;
			_hudHolder.AddChild(_purchaseLabel);

			Go.to(_purchaseLabel, 0.25f, new TweenConfig().setDelay(1f).floatProp("alpha", 1).floatProp("y", -Futile.screen.halfHeight + 60).setEaseType(EaseType.BackOut));

		}

		Go.to(_navLabel, 0.25f, new TweenConfig().setDelay(1f).floatProp("alpha", 1).floatProp("y", -Futile.screen.halfHeight + 60).setEaseType(EaseType.BackOut));

		Go.to(_ouya_LS_DOWN, 0.25f, new TweenConfig().setDelay(1f).floatProp("alpha", 1).floatProp("y", -Futile.screen.halfHeight + 68).setEaseType(EaseType.BackOut));

		Go.to(_ouya_LS_UP, 0.25f, new TweenConfig().setDelay(1f).floatProp("alpha", 1).floatProp("y", -Futile.screen.halfHeight + 58).setEaseType(EaseType.BackOut));

		Go.to(_selectLabel, 0.25f, new TweenConfig().setDelay(1f).floatProp("alpha", 1).floatProp("y", -Futile.screen.halfHeight + 60).setEaseType(EaseType.BackOut));

		Go.to(_ouya_O, 0.25f, new TweenConfig().setDelay(1f).floatProp("alpha", 1).floatProp("y", -Futile.screen.halfHeight + 60).setEaseType(EaseType.BackOut));

		if (UnityEngine.PlayerPrefs.HasKey("test")) {
			Debug.Log(UnityEngine.PlayerPrefs.GetString("test"));
		}

	}

	/// <summary>
	/// Calls GetReceipts every 2 seconds until FullGame() turns true or CHECK_PURCHASES is cleared;
	/// either way RemoveLock runs after the loop.
	/// </summary>
	IEnumerator CheckPurchased() {
		while (!GMain.instance.FullGame() && CHECK_PURCHASES) {
			yield return new WaitForSeconds(2);
			GMain.instance.GetReceipts();
		}

		RemoveLock(this);

		yield break;
	}

	/// <summary>
	/// Waits for the request, then passes the raw response text to the leaderboard's
	/// ToListHighToLow to get the entries for PrintScores2.
	/// </summary>
	IEnumerator WaitForBestScores2(WWW www) {

		yield return www;

		List<dreamloLeaderBoard.Score> scoreList = GMain.instance.dl.ToListHighToLow(www.text);

		Debug.Log(scoreList.Count);
		PrintScores2(scoreList);
	}

	/// <summary>
	/// Numbers entries from 1 and stops after the 15th: once the 15th is appended i becomes 16 and
	/// the loop breaks. The ticker starts even when the list is empty.
	/// </summary>
	public void PrintScores2(List<dreamloLeaderBoard.Score> scoreList) {
		int i = 1;
		foreach (dreamloLeaderBoard.Score score in scoreList) {
			// Appends to any existing text, separated by runs of spaces, so the whole list scrolls
			// as one line.
			_highScoreTicker.text += i + ". " + score.playerName + " - " + score.score + "         ";
			i++;
			if (i >= 16) {
				break;
			}
		}

		GMain.instance.StartCoroutine(StartTicker());
	}

	/// <summary>
	/// On success the XML response goes to CreateDreamloScore; on error it is only logged.
	/// </summary>
	IEnumerator WaitForBestScores(WWW www) {

		yield return www;

		// check for errors
		if (www.error == null) {
			CreateDreamloScore(www.text);
			Debug.Log("WWW Ok!: " + www.text);
		} else {
			Debug.Log("WWW Error: " + www.error);
		}
	}

	/// <summary>
	/// Only logs the outcome of one add request sent by CreateDreamloScore.
	/// </summary>
	IEnumerator WaitForDreamloScore(WWW www) {
		yield return www;
		
		// check for errors
		if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text);
		} else {
			Debug.Log("WWW Error: "+ www.error);
		}   
	}

	/// <summary>
	/// Reads each scores/player node and sends one add request per player to the leaderboard
	/// service, built from its base URL and public code with the player name URL-escaped.
	/// </summary>
	public void CreateDreamloScore(string xml) {
		XmlDocument xmlDocument = new XmlDocument();
		// With no resolver, LoadXml does not fetch external references named in the response.
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(xml);
		
		XmlNodeList nodeList = xmlDocument.SelectNodes("scores/player");
		foreach(XmlNode node in nodeList) {
			
			string playerName = node.Attributes.GetNamedItem("username").Value.ToString();
			string scoreString = string.Empty;
			
			// When a player has several score children the last one wins; with none, scoreString
			// stays empty and the add URL ends in "/".
			foreach (XmlNode scoreNode in node.SelectNodes("score")) {
				scoreString = scoreNode.Attributes.GetNamedItem("score").Value.ToString();
			}

			WWW www = new WWW(GMain.instance.dreamloWebserviceURL + GMain.instance.publicCode + "/add/" + WWW.EscapeURL(playerName) + "/" + scoreString);
			
			GMain.instance.StartCoroutine(WaitForDreamloScore(www));

		}
	
	}

	/// <summary>
	/// Unlike PrintScores2 this has no 15-entry cap; every player node is appended. Nothing happens
	/// when error is true.
	/// </summary>
	public void PrintScores(string xml, bool error) {

		if (!error) {

			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.LoadXml(xml);
			
			XmlNodeList nodeList = xmlDocument.SelectNodes("scores/player");
			int i = 1;
			foreach(XmlNode node in nodeList) {
				
				string playerName = i + ". " + node.Attributes.GetNamedItem("username").Value.ToString();
				string scoreString = string.Empty;
				
				foreach (XmlNode scoreNode in node.SelectNodes("score")) {
					scoreString = scoreNode.Attributes.GetNamedItem("score").Value.ToString();
				}
				
				_highScoreTicker.text += playerName + " - " + scoreString + "         ";

				i++;
			}

			GMain.instance.StartCoroutine(StartTicker());
		}

	}

	/// <summary>
	/// Waits 2 seconds before the ticker starts moving and shows it at 0.25 alpha.
	/// </summary>
	IEnumerator StartTicker() {
		yield return new WaitForSeconds(2);
		ListenForUpdate(TickerUpdate);
		_highScoreTicker.alpha = 0.25f;
		yield break;
	}

	/// <summary>
	/// The "/pipe" request is handed to WaitForBestScores2, which parses it and fills the ticker.
	/// </summary>
	public void GetBestScores2() {

		WWW www = new WWW(GMain.instance.dreamloWebserviceURL + GMain.instance.publicCode + "/pipe");
		
		GMain.instance.StartCoroutine(WaitForBestScores2(www));
		
	}

	/// <summary>
	/// Posts a form that asks for an XML reply sorted by score; the reply is handled by
	/// WaitForBestScores.
	/// </summary>
	public void GetBestScores() {

		string URL = "https://www.scoreoid.com/api/getBestScores";
		WWWForm form = new WWWForm();
		form.AddField("api_key", "YOUR_SCOREOID_API_KEY");
		form.AddField("game_id", "YOUR_SCOREOID_GAME_ID");
		form.AddField("response", "xml");
		form.AddField("limit", "126,150");
		form.AddField("order_by", "score");
		WWW www = new WWW(URL, form);
		
		GMain.instance.StartCoroutine(WaitForBestScores(www));
		
	}

	/// <summary>
	/// Moves the ticker left 100 units per second; at about 60 fps smoothDeltaTime is about 0.0167,
	/// so 1.67 units per frame.
	/// </summary>
	private void TickerUpdate() {
		float deltaTime = Time.smoothDeltaTime;
		_highScoreTicker.x -= (100 * deltaTime);
		// Wraps once the left-anchored text has moved past the left edge by a third of its width.
		if (_highScoreTicker.x < -Futile.screen.halfWidth - (_highScoreTicker.textRect.width / 3)) {
			_highScoreTicker.x = Futile.screen.halfWidth + 100;
		}

	}

	/// <summary>
	/// Shared by all three buttons; each release handler restores scale 1.0 and white.
	/// </summary>
	private void HandleButtonPress(FButton button) {
		button.scale = 0.9f;
		button.sprite.color = Color.green;
	}

	/// <summary>
	/// Stage alpha fades to 0 over 2 seconds, and only then does HandleSceneTransition change page.
	/// </summary>
	private void HandleStartButtonRelease(FButton button) {
		_menu = Menu.Start;
		_menuEnabled = false;
		button.scale = 1.0f;
		button.sprite.color = Color.white;
		Go.to(stage, 2f, new TweenConfig().floatProp("alpha", 0f).onComplete(HandleSceneTransition));
		// _highScoreButton is not disabled here. The stick path is gated by _menuEnabled, which
		// is cleared above.
		_startButton.isEnabled = false;
		_controlsButton.isEnabled = false;
	}

	/// <summary>
	/// Sets both tutorial flags on GMain before the fade, so the in-game page that follows starts
	/// in tutorial mode.
	/// </summary>
	private void HandleControlsButtonRelease(FButton button) {
		_menu = Menu.Tutorial;
		_menuEnabled = false;
		GMain.instance.tutorialWindow = true;
		GMain.instance.tutorial = true;
		button.scale = 1.0f;
		button.sprite.color = Color.white;
		Go.to(stage, 2f, new TweenConfig().floatProp("alpha", 0f).onComplete(HandleSceneTransition));
		_startButton.isEnabled = false;
		_controlsButton.isEnabled = false;
	}

	private void HandleHighScoreButtonRelease(FButton button) {
		_menu = Menu.Scores;
		_menuEnabled = false;
		button.scale = 1.0f;
		button.sprite.color = Color.white;
		Go.to(stage, 2f, new TweenConfig().floatProp("alpha", 0f).onComplete(HandleSceneTransition));
		_startButton.isEnabled = false;
		_controlsButton.isEnabled = false;
	}

	/// <summary>
	/// Runs when the HUD grow tween completes, starting the leaderboard fetch for the ticker.
	/// </summary>
	private void HandleHudReady(AbstractTween tween) {
		GetBestScores2();
	}

	/// <summary>
	/// Start and Tutorial both go to the in-game page; Scores goes to the scores page. Clearing
	/// CHECK_PURCHASES ends the polling loop.
	/// </summary>
	private void HandleSceneTransition(AbstractTween tween) {
		if (_menu == Menu.Start || _menu == Menu.Tutorial) {
			GMain.instance.GoToPage(GPageType.InGamePage);
		} if (_menu == Menu.Scores) {
			GMain.instance.GoToPage(GPageType.ScoresPage);
		}
		
		CHECK_PURCHASES = false;
	}

	/// <summary>
	/// Static completion callback: the tween's target is the special offer menu, which is cleaned
	/// up and detached once it has shrunk away.
	/// </summary>
	private static void HandleSpecialWindowClose(AbstractTween tween) {
		ContextMenu contextHolder = (tween as Tween).target as ContextMenu;
		contextHolder.CleanUp();
		contextHolder.RemoveFromContainer();

	}

	/// <summary>
	/// Pairs with HandleRemovedFromStage so HandleUpdate runs only while the page is on stage.
	/// </summary>
	public override void HandleAddedToStage() {
		Futile.instance.SignalUpdate += HandleUpdate;
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage() {
		Futile.instance.SignalUpdate -= HandleUpdate;
		base.HandleRemovedFromStage();
	}

	/// <summary>
	/// Stops the row pulse (id 55), then chains: wait 0.2, move the title to y 0, wait 0.2, triple
	/// its scale (2.5 to 7.5) while fading it out.
	/// </summary>
	private void CleanUp() {
		GMain.instance.RemoveTweensWithId(55);
		Tween moveToCenter = new Tween(_title, 0.15f, new TweenConfig().floatProp("y", 0)); 
		Tween grow = new Tween(_title, 0.15f, new TweenConfig().floatProp("scale", _title.scale * 3).floatProp("alpha", 0));
		TweenChain _tweenChain = new TweenChain();
		_tweenChain.appendDelay(0.2f).append(moveToCenter).appendDelay(0.2f).append(grow);
		_tweenChain.autoRemoveOnComplete = true;
		_tweenChain.play();

		// Sends the footer hints back to their start positions below the screen.
		Go.to(_navLabel, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 60).setEaseType(EaseType.BackOut));
		Go.to(_ouya_LS_DOWN, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 68).setEaseType(EaseType.BackOut));
		Go.to(_ouya_LS_UP, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 58).setEaseType(EaseType.BackOut));
		Go.to(_selectLabel, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 60).setEaseType(EaseType.BackOut));
		Go.to(_ouya_O, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 60).setEaseType(EaseType.BackOut));

		if (!GMain.instance.FullGame()) {
			Go.to(_ouya_U, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 60).setEaseType(EaseType.BackOut));
			Go.to(_purchaseLabel, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 60).setEaseType(EaseType.BackOut));
		}

		// Cleared again here so no later input is taken while the stage fades.
		_menuEnabled = false;
	}

	/// <summary>
	/// Shrinks and fades the special offer menu over 0.35 seconds; HandleSpecialWindowClose then
	/// removes it.
	/// </summary>
	public static void ExitSpecialWindow(TitlePage title) {	
		Go.to(title._specialOffer, 0.35f, new TweenConfig().floatProp("alpha", 0).floatProp("scale", 0).onComplete(HandleSpecialWindowClose));
	}

	/// <summary>
	/// Slides the purchase hint back below the screen and fades the trial banner and its label out.
	/// </summary>
	public static void RemoveLock(TitlePage title) {
		Go.to(title._ouya_U, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 60).setEaseType(EaseType.BackOut));
		Go.to(title._purchaseLabel, 0.25f, new TweenConfig().floatProp("alpha", 1f).floatProp("y", -Futile.screen.halfHeight - 60).setEaseType(EaseType.BackOut));
		Go.to(title._trialRect, 0.25f, new TweenConfig().floatProp("alpha", 0f).floatProp("x", Futile.screen.halfWidth - 275).setEaseType(EaseType.BackOut));
		Go.to(title._trialLabel, 0.25f, new TweenConfig().floatProp("alpha", 0f).floatProp("x", Futile.screen.halfWidth - 275).setEaseType(EaseType.BackOut));
	}

	/// <summary>
	/// Each piece spawns 80 units above the top edge at a random x across the screen width;
	/// HandleUpdate removes it once it falls below the bottom.
	/// </summary>
	private void CreateBackground() {
		Background _bkgnd = new Background();
		_backgroundHolder.AddChild(_bkgnd);
		_background.Add(_bkgnd);
		_bkgnd.x = RXRandom.Range(-Futile.screen.halfWidth, Futile.screen.halfWidth);
		_bkgnd.y = Futile.screen.halfHeight + 80;
	}

	/// <summary>
	/// Static hook that turns menu input back on.
	/// </summary>
	public static void EnableMenu(TitlePage titlePage) {
		titlePage._menuEnabled = true;
	}

	/// <summary>
	/// Reads the controller once per frame and handles buying, closing the special offer and moving
	/// or confirming the row choice.
	/// </summary>
	private void HandleOuya() {

		_cInputHandler.Update();
		
		// Releasing the stick to dead center re-arms row switching, so holding it down moves only
		// one row.
		if (_cInputHandler.y_Axis_LeftStick == 0) {
			_canSwitchMenuItem = true;
		}

		if (!GMain.instance.FullGame()) {

			// In the trial, a U release starts a purchase, even while the menu is disabled.
			if (_cInputHandler.up_U) {
				GMain.instance.BuyProduct();
				MasterAudio.PlaySound("Menu_tick", null);
			}

		}

		if (GMain.instance.specialOfferWindow) {
			
			if (_cInputHandler.up_A) {
				ExitSpecialWindow(this);
				_menuEnabled = true;
				MasterAudio.PlaySound("Menu_tick", null);
			}
		}
		
		// Down (y below -0.5) moves Start, Tutorial, Scores and back to Start; up (y above 0.5)
		// goes the other way. Each move stops the old pulse, resets that label to 1.0, pulses the
		// new one and moves the highlight to that row in its label color.
		if (_canSwitchMenuItem && _menuEnabled) {

			if (_menu == Menu.Start) {
				if (_cInputHandler.y_Axis_LeftStick < -0.5) {
					_menu = Menu.Tutorial;
					GMain.instance.RemoveTweensWithId(55);
					_startButton.label.scale = 1.0f;
					Go.to(_controlsButton.label, 0.35f, new TweenConfig()
                  		.floatProp("scale", 1.2f)
						.setIterations(-1) 
		            		.setEaseType(EaseType.BackOut)
                  		.setId(55));
					Go.to(_selectionRect, 0.15f, new TweenConfig()
						.floatProp("y", -75)
						.colorProp("color", GMain.instance.pink));
					_canSwitchMenuItem = false;
				} else if (_cInputHandler.y_Axis_LeftStick > 0.5) {
					_menu = Menu.Scores;
					GMain.instance.RemoveTweensWithId(55);
					_startButton.label.scale = 1.0f;
					Go.to(_highScoreButton.label, 0.35f, new TweenConfig()
		            			.floatProp("scale", 1.2f)
						.setIterations(-1) 
						.setEaseType(EaseType.BackOut)
		            			.setId(55));
					Go.to(_selectionRect, 0.15f, new TweenConfig()
						.floatProp("y", -150)
						.colorProp("color", GMain.instance.aqua));
					_canSwitchMenuItem = false;
				}

				// Confirm slides the chosen button off to the right, fades the others, collapses
				// the highlight, then runs the same release handler a touch uses, followed by
				// CleanUp.
				if (_cInputHandler.up_O) {
					Go.to(_startButton, 0.25f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 100).floatProp("alpha", 0).setEaseType(EaseType.BackOut));
					Go.to(_controlsButton, 0.1f, new TweenConfig().floatProp("alpha", 0));
					Go.to(_highScoreButton, 0.1f, new TweenConfig().floatProp("alpha", 0));
					Go.to(_selectionRect, 0.1f, new TweenConfig().setDelay(0.1f).floatProp("height", 0));
					HandleStartButtonRelease(_startButton);
					CleanUp();
					MasterAudio.PlaySound("Menu_tick", null);
				}
			} else if (_menu == Menu.Tutorial) {
				if (_cInputHandler.y_Axis_LeftStick < -0.5) {
					_menu = Menu.Scores;
					GMain.instance.RemoveTweensWithId(55);
					_controlsButton.label.scale = 1.0f;
					Go.to(_highScoreButton.label, 0.35f, new TweenConfig()
			            .floatProp("scale", 1.2f)
						.setIterations(-1) 
						.setEaseType(EaseType.BackOut)
			            .setId(55));
					Go.to(_selectionRect, 0.15f, new TweenConfig()
						.floatProp("y", -150)
						.colorProp("color", GMain.instance.aqua));
					_canSwitchMenuItem = false;
				} else if (_cInputHandler.y_Axis_LeftStick > 0.5) {
					_menu = Menu.Start;
					GMain.instance.RemoveTweensWithId(55);
					_controlsButton.label.scale = 1.0f;
					Go.to(_startButton.label, 0.35f, new TweenConfig()
			            .floatProp("scale", 1.2f)
						.setIterations(-1) 
						.setEaseType(EaseType.BackOut)
			            .setId(55));
					Go.to(_selectionRect, 0.15f, new TweenConfig()
						.floatProp("y", 0)
						.colorProp("color", GMain.instance.yellow));
					_canSwitchMenuItem = false;
				}

				if (_cInputHandler.up_O) {
					Go.to(_controlsButton, 0.25f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 100).floatProp("alpha", 0).setEaseType(EaseType.BackOut));
					Go.to(_startButton, 0.1f, new TweenConfig().floatProp("alpha", 0));
					Go.to(_highScoreButton, 0.1f, new TweenConfig().floatProp("alpha", 0));
					Go.to(_selectionRect, 0.1f, new TweenConfig().setDelay(0.1f).floatProp("height", 0));
					HandleControlsButtonRelease(_controlsButton);
					CleanUp();
					MasterAudio.PlaySound("Menu_tick", null);
				}
			}  else if (_menu == Menu.Scores) {
				if (_cInputHandler.y_Axis_LeftStick < -0.5) {
					_menu = Menu.Start;
					GMain.instance.RemoveTweensWithId(55);
					_highScoreButton.label.scale = 1.0f;
					Go.to(_startButton.label, 0.35f, new TweenConfig()
			            .floatProp("scale", 1.2f)
						.setIterations(-1) 
						.setEaseType(EaseType.BackOut)
			            .setId(55));
					Go.to(_selectionRect, 0.15f, new TweenConfig()
						.floatProp("y", 0)
						.colorProp("color", GMain.instance.yellow));
					_canSwitchMenuItem = false;
				} else if (_cInputHandler.y_Axis_LeftStick > 0.5) {
					_menu = Menu.Tutorial;
					GMain.instance.RemoveTweensWithId(55);
					_highScoreButton.label.scale = 1.0f;
					Go.to(_controlsButton.label, 0.35f, new TweenConfig()
			            .floatProp("scale", 1.2f)
						.setIterations(-1) 
						.setEaseType(EaseType.BackOut)
			            .setId(55));
					Go.to(_selectionRect, 0.15f, new TweenConfig()
						.floatProp("y", -75)
						.colorProp("color", GMain.instance.pink));
					_canSwitchMenuItem = false;
				}
				
				if (_cInputHandler.up_O) {
					Go.to(_highScoreButton, 0.25f, new TweenConfig().floatProp("x", Futile.screen.halfWidth + 100).floatProp("alpha", 0).setEaseType(EaseType.BackOut));
					Go.to(_startButton, 0.1f, new TweenConfig().floatProp("alpha", 0));
					Go.to(_controlsButton, 0.1f, new TweenConfig().floatProp("alpha", 0));
					Go.to(_selectionRect, 0.1f, new TweenConfig().setDelay(0.1f).floatProp("height", 0));
					HandleHighScoreButtonRelease(_highScoreButton);
					CleanUp();
					MasterAudio.PlaySound("Menu_tick", null);
				}
			}
		}

	}

	/// <summary>
	/// Each frame: input first, then a spawn on frames 0, 3, 6 and so on, then moving and removing
	/// background pieces.
	/// </summary>
	private void HandleUpdate() {
		HandleOuya();

		if (_frameCount % 3 == 0) {
			CreateBackground();
		}
		
		// Iterates backward so removing a piece does not shift pieces that have not been visited
		// yet.
		for (int i = _background.Count - 1; i >= 0; i--) {
			Background _bkgnd = _background[i];
			
			_bkgnd.Update();
			
			if (_bkgnd.y < -Futile.screen.halfHeight) {
				_bkgnd.RemoveFromContainer();
				_background.Remove(_bkgnd);
			}
		}

		_frameCount++;
	}



	
}
