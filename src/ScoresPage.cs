/*
 * Runs the leaderboard page. Start builds the HUD and fades in a waiting label, then, depending on
 * FullGame and the stored "lbn" key, requests the score list from the web service in a coroutine.
 * When the response arrives, PrintScores2 lays out at most 15 rows of name and score labels. Each
 * row is animated in by a PlayerScore coroutine, which also hides the waiting label and draws
 * alternating grid bars. MainMenuButton then enables the back button. Every frame HandleUpdate
 * polls the controller and spawns and culls falling Background objects, and confirming the button
 * fades the stage before the page switches.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Xml;
using static dreamloLeaderBoard;

public class ScoresPage : GPage
{
	private enum Menu { None, Continue, Main }
	
	/// <summary>
	/// Counts HandleUpdate calls; a background is spawned whenever it is a multiple of 3.
	/// </summary>
	private int _frameCount;
	/// <summary>
	/// Distance from each screen edge where the row labels come to rest; grid bars are the screen
	/// width minus twice this, plus 10.
	/// </summary>
	private float _labelMargin = 100f;
	/// <summary>
	/// Counts grid bars already added: an odd count gives the next bar alpha 0.1 and an even one
	/// 0.05, so starting at 1 makes the first bar the brighter one.
	/// </summary>
	private int _gridRectAlpha = 1;
	/// <summary>
	/// Set to Main in Start; HandleSceneTransition opens the in-game page only when this is
	/// Continue.
	/// </summary>
	private Menu _menu;
	/// <summary>
	/// Gates controller input in HandleOuya; MainMenuButton sets it true and the main menu release
	/// sets it false.
	/// </summary>
	private bool _menuEnable = false;
	/// <summary>
	/// Set true whenever the left stick's y axis reads exactly 0.
	/// </summary>
	private bool _canSwitchMenuItem = true;
	
	/// <summary>
	/// Built in field initializers, so GMain.instance and its font must exist before this page is
	/// constructed.
	/// </summary>
	private FLabel _selectLabel = new FLabel(GMain.instance.font1, "select");
	private FLabel _backLabel = new FLabel(GMain.instance.font1, "back");
	private FLabel _navLabel = new FLabel(GMain.instance.font1, "navigate");
	/// <summary>
	/// Controller prompt sprites plus the bar drawn behind the main menu button, all created in
	/// Start.
	/// </summary>
	private FSprite _ouya_O, _ouya_LS_UP, _ouya_LS_DOWN, _selectionRect;
	private InputHandlerPattern _cInputHandler;
		
	/// <summary>
	/// Live backgrounds; HandleUpdate walks this backwards so it can remove entries during the
	/// loop.
	/// </summary>
	private List<Background> _background = new List<Background>();
	
	private FButton _continueButton;
	private FButton _mainMenuButton;
	
	/// <summary>
	/// Start assigns this twice, so it ends up holding the "TOP 15" label while the first label
	/// stays in _hudHolder.
	/// </summary>
	private FLabel _leaderBoardLabel;
	/// <summary>
	/// Faded in by Start, then faded out and removed through HandleWaitingLabelComplete once rows
	/// appear or the list is empty.
	/// </summary>
	private FLabel _waitingLabel;
	private FLabel _topFifteenLabel;
	private FLabel _loadingScores;
	
	private FSliceSprite _scoreBox;
	
	/// <summary>
	/// _backgroundHolder is added to the page before _hudHolder, so backgrounds draw behind the
	/// HUD.
	/// </summary>
	private FContainer _hudHolder, _backgroundHolder;
		
	/// <summary>
	/// Also true for negative odd values, since -3 % 2 is -1, which is not 0.
	/// </summary>
	public bool IsOdd(int value)
	{
	  return !(value % 2 == 0);
	}
		
	private IEnumerator WaitForBestScores2(WWW www)
	{
		yield return www;
		// Runs after the WWW finishes; the response text is parsed into a list ordered from high
		// to low, and the button is shown only after printing.
		List<Score> scoreList = GMain.instance.dl.ToListHighToLow(www.text);
		PrintScores2(scoreList);
		GMain.instance.StartCoroutine(MainMenuButton());
	}
	
	/// <summary>
	/// Breaks a line at the first space after every 20 characters. The space is kept at the start
	/// of the next line. The limit on the whole text then grows by 20, to 40, 60 and so on.
	/// </summary>
	public string ReturnSizedString(string s)
	{
        StringBuilder resultString = new StringBuilder();
        // Example: 24 letters "a", then " bc". The first 20 letters go in under the limit, the
        // next 4 go in because they are not spaces, and the space adds "\n " and raises the limit
        // to 40, so the result is 24 a's, a newline, then " bc". Text without spaces never breaks,
        // and empty input returns an empty string.
        int resultStringLength = 20;
        char[] letters = s.ToCharArray();
        foreach (char letter in letters)
        {
            if (resultString.Length < resultStringLength)
            {
                // We simply append to the string if it's under the max length
                resultString.Append(letter);
            }
            else if (resultString.Length >= resultStringLength && letter.ToString() != " ")
            {
                // We append to the string without a space if the resultString is too long, but the current letter isn't a space
                resultString.Append(letter);
            }
            else if (resultString.Length >= resultStringLength && letter.ToString() == " ")
            {
                // When we're at the end of the word, we'll add the carriage return
                resultString.Append("\n").Append(letter);

                // We then increment to give some space for edge cases
                resultStringLength += 20;
            }
        }
		 
        return resultString.ToString();
    }
	
	public string HandleWWWError(string xml)
	{
		XmlDocument doc = new XmlDocument();
		// A null resolver stops the parser from fetching any external resource named in the XML.
		doc.XmlResolver = null;
		doc.LoadXml(xml);
		// The path is relative to the document, so this matches only a root element named "error";
		// malformed XML already makes LoadXml throw.
		XmlNode node = doc.SelectSingleNode("error");
		return node.InnerText;
	}
	
	/// <summary>
	/// This method inspects the player prefs string "lbn" and
	/// then gets the player best scores. 
	/// </summary>
	public void CheckPlayerUsername()
	{
		// In the full game the fetch happens only when a name is stored under "lbn"; otherwise it
		// always happens. Start uses the same test to decide whether to show the button without
		// waiting for a fetch.
		if(GMain.instance.FullGame() == true)
		{
			// Check for PlayerPrefs
			if(PlayerPrefs.HasKey("lbn"))
			{
				GetBestScores2();
			}
		}
		else
		{
			GetBestScores2();
		}
	}
	
	/// <summary>
	/// An empty list shows a red "Check your connection..." message instead of rows.
	/// </summary>
	public void PrintScores2(List<Score> scoreList)
	{
		
		if(scoreList.Count != 0)
		{
			// Rows step down 20 from here, so rank 1 sits at 225 and rank 15 at 225 - 14*20 = -55.
			float height = 225f;
		
			int scoreCount = 1;
			
			foreach(Score score in scoreList)
			{
				// Gives names such as "1. " followed by the player name, ranked by list order.
				string name = scoreCount + ". " + score.playerName;
				
				FLabel playerNameLabel = new FLabel(GMain.instance.font1, name);
				FLabel playerScoreLabel = new FLabel(GMain.instance.font1, string.Empty);
				
				string scr = string.Empty;
				
				playerNameLabel.y = height;
				playerNameLabel.anchorX = 0f;
				playerNameLabel.alpha = 0f;
				// Rows start invisible and two half-widths off the left edge; PlayerScore makes
				// them visible and slides them to the margins.
				playerNameLabel.x = -Futile.screen.halfWidth * 2;
				playerNameLabel.scale = 0.35f;
				
				// Every entry whose name equals the stored one gets a second, larger pink row at y
				// -100. It is created before the cap check below, so it appears even when that
				// rank is beyond 15.
				if(score.playerName == PlayerPrefs.GetString("lbn"))
				{
					Debug.Log(PlayerPrefs.GetString("lbn"));
					
					playerNameLabel.color = GMain.instance.pinkTripper;
					
					// Create labels first
					FLabel playerNameLabel2 = new FLabel("phaserbank_font_12", name);
					FLabel playerScoreLabel2 = new FLabel("phaserbank_font_12", string.Empty);
					
					playerNameLabel2.y = -100f;
					playerNameLabel2.anchorX = 0f;
					playerNameLabel2.alpha = 0f;
					playerNameLabel2.x = -Futile.screen.halfWidth * 2;
					playerNameLabel2.scale = 0.65f;
					playerNameLabel2.color = GMain.instance.pinkTripper;
					
					_hudHolder.AddChild(playerNameLabel2);
					
					playerScoreLabel2.y = -100f;
					playerScoreLabel2.anchorX = 1f;
					playerScoreLabel2.text = score.score.ToString();
					playerScoreLabel2.alpha = 0f;
					playerScoreLabel2.x = Futile.screen.halfWidth * 2;
					playerScoreLabel2.scale = 0.65f;
					playerScoreLabel2.color = GMain.instance.pinkTripper;
					
					_hudHolder.AddChild(playerScoreLabel2);
					
					// Passing true keeps this highlight row out of the grid bars and their
					// alternation count.
					GMain.instance.StartCoroutine(PlayerScore(playerNameLabel2, playerScoreLabel2, true));
				}
				else
				{
					playerNameLabel.color = GMain.instance.yellow;
				}
				
				scoreCount++;
				
				// Adjust how many scores
				if(scoreCount >= 17) { continue; }
				
				_hudHolder.AddChild(playerNameLabel);
				
				scr = score.score.ToString();
				
				Debug.Log(scr);
				
				playerScoreLabel.y = height;
				playerScoreLabel.anchorX = 1f;
				playerScoreLabel.text = scr;
				playerScoreLabel.alpha = 0f;
				playerScoreLabel.x = Futile.screen.halfWidth * 2;
				playerScoreLabel.scale = 0.35f;
				// Copies the name colour, so the player's own row is pink in both columns and
				// other rows are yellow.
				playerScoreLabel.color = playerNameLabel.color;
				
				_hudHolder.AddChild(playerScoreLabel);
				
				GMain.instance.StartCoroutine(PlayerScore(playerNameLabel, playerScoreLabel, false));
				
				height -= 20f;
			}
		}
		else
		{
			FLabel _noScores = new FLabel(GMain.instance.font4, "Check your connection...");
			_noScores.color = GMain.instance.red;
			_noScores.scale = 0.5f;
			_hudHolder.AddChild(_noScores);
			// The waiting label is faded here because no PlayerScore coroutine will run to fade
			// it.
			Go.to(_waitingLabel, 0.5f, new TweenConfig().floatProp("alpha",0f,false).onComplete(HandleWaitingLabelComplete));
		}
	}
	
	/// <summary>
	/// This method requests the list of scores from the web service.
	/// </summary>
	public void GetBestScores2()
	{
		WWW _www = new WWW(GMain.instance.dreamloWebserviceURL + GMain.instance.publicCode+"/pipe"); 
		// Runs on the GMain instance, not on the page, so CleanUp's StopAllCoroutines on that
		// instance also stops a pending fetch.
		GMain.instance.StartCoroutine(WaitForBestScores2(_www));
	}
	
	public override void Start()
	{
		MasterAudio.ChangePlaylistByName("playlist_title_screen");
		
		// Fades the stage in, mirroring the fade-out that precedes every page switch.
		Go.to(stage, 2f, new TweenConfig().floatProp("alpha",1f,false));
		
		_backgroundHolder = new FContainer();
		_hudHolder = new FContainer();
		
		this.AddChild(_backgroundHolder);
		this.AddChild(_hudHolder);
		
		// The HUD starts at scale 0 and is tweened to 1 further down, so everything added in
		// between grows in together.
		_hudHolder.scale = 0f;
		
		_leaderBoardLabel = new FLabel("phaserbank_font_12", "LEADERBOARD");
		_leaderBoardLabel.y = 260f + GMain.instance.hudOffsetVertical;
		_leaderBoardLabel.scale = 1f;
		_leaderBoardLabel.color = GMain.instance.aqua;
		
		_hudHolder.AddChild(_leaderBoardLabel);
		
		_leaderBoardLabel = new FLabel("phaserbank_font_12", "TOP 15");
		_leaderBoardLabel.y = 225f + GMain.instance.hudOffsetVertical;
		_leaderBoardLabel.scale = 0.4f;
		_leaderBoardLabel.color = GMain.instance.green;
		
		_hudHolder.AddChild(_leaderBoardLabel);

		_waitingLabel = new FLabel("phaserbank_font_12", "requesting leaderboard...");
		_waitingLabel.alpha = 0f;
		_waitingLabel.scale = 0.4f;
		_waitingLabel.color = GMain.instance.pinkTripper;
		
		_hudHolder.AddChild(_waitingLabel);
		
		Go.to(_waitingLabel, 2f, new TweenConfig().floatProp("alpha", 1f, false));

		// Input
		_cInputHandler = new InputHandlerPattern();
		_cInputHandler.Start();
		
		_menu = ScoresPage.Menu.Main;
		
		// Called before _mainMenuButton exists. This works because the fetch coroutine touches the
		// button only after the download and MainMenuButton's 4 s wait.
		CheckPlayerUsername();
		
		// Create main menu button
		_mainMenuButton = new FButton("menu_back_transparent","menu_back_transparent","switch34"); 
		_mainMenuButton.y = -235f + GMain.instance.hudOffsetVertical;
		
		_mainMenuButton.sprite.color = GMain.instance.pink;
		
		_mainMenuButton.sprite.scaleY = 1f;
		_mainMenuButton.sprite.scaleX = 1.5f;
		// The button sprite stays invisible, so only its label shows; the label starts at scale
		// 3.5 and MainMenuButton shrinks it to 0.5.
		_mainMenuButton.sprite.alpha = 0f;
		
		// Creates a new array of symbols for the label
		_mainMenuButton.AddLabel("phaserbank_font_12", "MAIN MENU", GMain.instance.gray);
		_mainMenuButton.label.scale = 3.5f;		// Makes it start out bigger
		_mainMenuButton.label.alpha = 0f;

		_hudHolder.AddChild(_mainMenuButton);
		
		_mainMenuButton.SignalPress += HandleButtonPress;
		_mainMenuButton.SignalRelease += HandleMainMenuButtonRelease;
		_mainMenuButton.SignalReleaseOutside += HandleMainMenuButtonRelease;
		// Stays disabled until MainMenuButton enables it, so an early click cannot leave the page.
		_mainMenuButton.isEnabled = false;
		
		// Without full game, the button is shown at once as well as after the fetch. Two runs of
		// MainMenuButton then both start the looping tween with id 55. In the full game with no
		// stored name nothing is fetched, so it is shown at once.
		if(!GMain.instance.FullGame() || !PlayerPrefs.HasKey("lbn"))
		{
			GMain.instance.StartCoroutine(MainMenuButton());
		}
		
		Go.to(_hudHolder,0.5f,new TweenConfig().floatProp("scale",1f,false));
		
		_navLabel.scale = 0.25f;
		_navLabel.anchorX = 0f;
		_navLabel.alpha = 0f;
		_navLabel.color = GMain.instance.gray;
		
		// Prompts are placed 60 below the bottom edge; the delayed tweens after 3.5 s raise them
		// to 60 above it.
		_navLabel.x = -Futile.screen.halfWidth + 292;
		_navLabel.y = -Futile.screen.halfHeight - 60f;
		
		_hudHolder.AddChild(_navLabel);
		
		_ouya_LS_DOWN = new FSprite("OUYA_LS_DOWN");
		_ouya_LS_DOWN.scale = 0.35f;  
		_ouya_LS_DOWN.alpha = 0f; 
		_ouya_LS_DOWN.x = -Futile.screen.halfWidth + 270;
		_ouya_LS_DOWN.y = -Futile.screen.halfHeight - 68f;
		
		_hudHolder.AddChild(_ouya_LS_DOWN);
		
		_ouya_LS_UP = new FSprite("OUYA_LS_UP");
		_ouya_LS_UP.scale = 0.35f;  
		_ouya_LS_UP.alpha = 0f; 
		_ouya_LS_UP.x = -Futile.screen.halfWidth + 235;
		_ouya_LS_UP.y = -Futile.screen.halfHeight - 58f;
		
		_hudHolder.AddChild(_ouya_LS_UP);
		
		_selectLabel.scale = 0.25f;
		_selectLabel.anchorX = 0f;
		_selectLabel.alpha = 0f;
		_selectLabel.color = GMain.instance.gray;
		
		_selectLabel.x = Futile.screen.halfWidth - 300;
		_selectLabel.y = -Futile.screen.halfHeight - 60f;
		
		_hudHolder.AddChild(_selectLabel);
		
		_ouya_O = new FSprite("OUYA_O");
		_ouya_O.scale = 0.25f;  
		_ouya_O.anchorX = 1f;
		_ouya_O.alpha = 0f; 
		_ouya_O.x = Futile.screen.halfWidth - 300;
		_ouya_O.y = -Futile.screen.halfHeight - 60f;
				
		_hudHolder.AddChild(_ouya_O);
		
		// Created with zero height at the button's y; MainMenuButton tweens its height to 45 so
		// the bar opens behind the button.
		_selectionRect = CyroToHelpers.CreateRectFSprite(
			0,-235f + GMain.instance.hudOffsetVertical, 0.5f, 0.5f, Futile.screen.width,
			0f,GMain.instance.gray,0.2f);
		
		_hudHolder.AddChild(_selectionRect);
		
		Go.to(_navLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight + 60f,false).setEaseType(EaseType.BackIn));
		Go.to(_ouya_LS_DOWN, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight + 68f,false).setEaseType(EaseType.BackIn));
		Go.to(_ouya_LS_UP, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight + 58f,false).setEaseType(EaseType.BackIn));
		Go.to(_selectLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight + 60f,false).setEaseType(EaseType.BackIn));
		Go.to(_ouya_O, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight + 60f,false).setEaseType(EaseType.BackIn));
		
		Go.to(_backLabel, 0.25f, new TweenConfig().setDelay(3.5f).floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight + 60f,false).setEaseType(EaseType.BackIn));
	}
	 
	/// <summary>
	/// Used as the completion callback for fades of _waitingLabel; it removes whatever label the
	/// finished tween targeted.
	/// </summary>
	private void HandleWaitingLabelComplete(AbstractTween tween)
	{
		FLabel label = (tween as Tween).target as FLabel;
		label.RemoveFromContainer();
	}
	 
	/// <summary>
	/// Every row's coroutine starts at the same time in PrintScores2, so all rows wait the same 3 s
	/// and slide in together.
	/// </summary>
	private IEnumerator PlayerScore(FLabel playerNameLabel, FLabel playerScoreLabel, bool player)
	{
		yield return new WaitForSeconds(2f);
		
		// Each row starts this same fade, so with 15 rows the waiting label gets 15 fade tweens.
		Go.to(_waitingLabel, 0.5f, new TweenConfig().floatProp("alpha",0f,false).onComplete(HandleWaitingLabelComplete));
		
		yield return new WaitForSeconds(1f);
		
		// So the lines start out a little more subtle
		float gridAlpha = 0.1f;
		
		// Player highlight rows keep alpha 0.1 but never add a bar or advance _gridRectAlpha.
		if(player) {}
		else
		{
			if(IsOdd(_gridRectAlpha))
			{
				gridAlpha = 0.1f;
			}
			else
			{
				gridAlpha = 0.05f;
			}
		}
		
		playerNameLabel.alpha = 0.75f;
		playerScoreLabel.alpha = 1f;
			
		// Example with a 1280 wide screen and margin 100: names slide to x -540, scores to 540,
		// and the bar below is 1090 wide.
		Go.to(playerNameLabel,0.25f,new TweenConfig().floatProp("x",-Futile.screen.halfWidth + _labelMargin,false));
		Go.to(playerScoreLabel,0.25f,new TweenConfig().floatProp("x",Futile.screen.halfWidth - _labelMargin,false));
		
		// Add some grid lines
		if(player) {}
		else
		{
			// Centred at x 0 on the row's y, 20 high to match the row step, so consecutive bars
			// touch.
			FSprite gridRect = CyroToHelpers.CreateRectFSprite(0,
				playerNameLabel.y,
				0.5f,
				0.5f,
				Futile.screen.width - _labelMargin*2 + 10,
				20f,
				GMain.instance.gray,gridAlpha);
		
			_hudHolder.AddChild(gridRect);
		
			_gridRectAlpha++;
		}
	}
	
	/// <summary>
	/// Needs _continueButton assigned first; it enables that button after 3 s and shrinks its label
	/// to 0.5.
	/// </summary>
	private IEnumerator ContinueButton()
	{
		yield return new WaitForSeconds(3f);
		
		_continueButton.isEnabled = true;
		
		_continueButton.label.alpha = 1f;
		Go.to(_continueButton.label, 0.25f, new TweenConfig().floatProp("scale", 0.5f, false));
	}
	
	/// <summary>
	/// About 4.25 s after starting, the bar opens, the label shrinks from 3.5 to 0.5, and then a
	/// looping pulse begins. Input is accepted only after that.
	/// </summary>
	private IEnumerator MainMenuButton()
	{
		yield return new WaitForSeconds(4f);
		
		Go.to(_selectionRect,0.15f,new TweenConfig().floatProp("height",45f,false));
		
		_mainMenuButton.isEnabled = true;
		
		_mainMenuButton.label.alpha = 1f;
		Go.to(_mainMenuButton.label, 0.25f, new TweenConfig().floatProp("scale", 0.5f, false).setId(55));
		
		yield return new WaitForSeconds(0.25f);
		
		// Iterations of -1 repeat the pulse without end, and id 55 lets CleanUp remove it.
		Go.to(_mainMenuButton.label, 0.35f, new TweenConfig().setDelay(0.25f).floatProp("scale", 0.65f, false).setIterations(-1).setEaseType(EaseType.BackIn).setId(55));
		
		_menuEnable = true;
	}
	
	/// <summary>
	/// Stops every coroutine on GMain, including pending row and button reveals. It drops the
	/// looping pulse and slides the prompts back below the bottom edge.
	/// </summary>
	private void CleanUp()
	{
		GMain.instance.StopAllCoroutines();
		GMain.instance.RemoveTweensWithId(55);
		
		Go.to(_navLabel, 0.25f, new TweenConfig().floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight - 60f,false).setEaseType(EaseType.BackIn));
		Go.to(_ouya_LS_DOWN, 0.25f, new TweenConfig().floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight - 68f,false).setEaseType(EaseType.BackIn));
		Go.to(_ouya_LS_UP, 0.25f, new TweenConfig().floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight - 58f,false).setEaseType(EaseType.BackIn));
		Go.to(_selectLabel, 0.25f, new TweenConfig().floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight - 60f,false).setEaseType(EaseType.BackIn));
		Go.to(_ouya_O, 0.25f, new TweenConfig().floatProp("alpha",1f,false).floatProp("y",-Futile.screen.halfHeight - 60f,false).setEaseType(EaseType.BackIn));
	}

	/// <summary>
	/// Press feedback only; the release handlers do the actual work.
	/// </summary>
	private void HandleButtonPress(FButton button)
	{
		button.scale = 0.9f;
		button.sprite.color = GMain.instance.pink;
	}
	
	private void HandleContinueButtonRelease(FButton button)
	{
		CleanUp();
		
		Go.to(button.label,0.25f,new TweenConfig().floatProp("scale",10f,false).floatProp("alpha", 0f, false));
		Go.to(this.stage, 2f, new TweenConfig().floatProp("alpha", 0f, false).onComplete(HandleSceneTransition));
		
		_continueButton.isEnabled = false;
	}
	
	/// <summary>
	/// Also wired to SignalReleaseOutside, so releasing outside the button leaves the page as well.
	/// The label blows up to scale 10 and fades while the stage fades over 2 s before
	/// HandleSceneTransition runs.
	/// </summary>
	private void HandleMainMenuButtonRelease(FButton button)
	{
		CleanUp();
		
		Go.to(button.label,0.25f,new TweenConfig().floatProp("scale",10f,false).floatProp("alpha", 0f, false));
		Go.to(this.stage, 2f, new TweenConfig().floatProp("alpha", 0f, false).onComplete(HandleSceneTransition));
		
		// Disabling both the button and the menu stops a second release or controller confirm from
		// starting another fade.
		_mainMenuButton.isEnabled = false;
		_menuEnable = false;
	}
	
	/// <summary>
	/// Continue sets startedFromStatsPage and opens the in-game page; every other value opens the
	/// title page.
	/// </summary>
	private void HandleSceneTransition(AbstractTween tween)
	{
		if(_menu == Menu.Continue)
		{
			GMain.instance.startedFromStatsPage = true;
			GMain.instance.GoToPage(GPageType.InGamePage);
		}
		else
		{
			GMain.instance.GoToPage(GPageType.TitlePage);
		}
	}
	
	/// <summary>
	/// Per-frame updates run only while the page is on stage; removal unsubscribes, so a left page
	/// stops spawning backgrounds and reading input.
	/// </summary>
	public override void HandleAddedToStage ()
	{
		Futile.instance.SignalUpdate += HandleUpdate;
		
		base.HandleAddedToStage();
	}
    
    public override void HandleRemovedFromStage ()
    {
        Futile.instance.SignalUpdate -= HandleUpdate;
		
		base.HandleRemovedFromStage();
    }
    
    // This method creates a background object and positions it above the top of the screen.
	private void CreateBackground()
	{
		// Added to both the holder and the list so HandleUpdate can move it and later remove it
		// from both.
		var background = new Background();
		_backgroundHolder.AddChild(background);
		_background.Add(background);

		// A random x across the full screen width, 80 above the top edge, so it enters from
		// off-screen.
		background.x = RXRandom.Range(-Futile.screen.halfWidth,Futile.screen.halfWidth);
		background.y = Futile.screen.halfHeight + 80;
	}
	
	/// <summary>
	/// Any release of the left stick allows a new selection. Confirming turns the menu off, so the
	/// fade and transition start once.
	/// </summary>
	private void HandleOuya()
	{
		// Updated every frame, even before the menu is enabled, so the stick state is current when
		// input opens.
		_cInputHandler.Update();
		
		if(_menuEnable)
		{
			// An exact comparison, so a stick resting slightly off zero never sets the flag.
			if(_cInputHandler.y_Axis_LeftStick == 0f)		// Hard coded but w/e
			{
				_canSwitchMenuItem = true;
			}
		
			if(_canSwitchMenuItem)
			{
				// Nothing happens for Continue; only Main reacts to input.
				if(_menu == Menu.Continue)
				{
					
				}
				else if(_menu == Menu.Main)
				{
					// When up_O is set, the button slides 100 past the right edge and fades, and
					// the bar collapses after 0.1 s.
					if(_cInputHandler.up_O)
					{
						Go.to(_mainMenuButton,0.25f,new TweenConfig().floatProp("x",Futile.screen.halfWidth + 100f,false).floatProp("alpha",0f,false).setEaseType(EaseType.BackIn));
						Go.to(_selectionRect,0.1f,new TweenConfig().setDelay(0.1f).floatProp("height",0f,false));
					
						// Turns the menu off, so no further press starts another stage fade.
						HandleMainMenuButtonRelease(_mainMenuButton);
						
						MasterAudio.PlaySound("Menu_tick");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Input is handled first, then spawning, then moving and culling backgrounds.
	/// </summary>
	private void HandleUpdate()
	{
		
		HandleOuya();
	
		// The counter is raised only after this test, so frame 0 spawns, then frames 3, 6 and so
		// on.
		if(_frameCount % 3 == 0) { CreateBackground(); }
		
		// Walking backwards keeps the lower indices valid after Remove shifts later entries down.
		for(int i = _background.Count - 1; i >= 0; i--)
		{
			var background = _background[i];
			background.Update();
			
			if(background.y < - Futile.screen.halfHeight)
			{
				background.RemoveFromContainer();
				_background.Remove(background);
			}
		}
		
		_frameCount++;
	}
}
