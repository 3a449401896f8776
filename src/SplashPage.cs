/*
 * Shows an animated credits screen. Start builds labels in a container that starts invisible and
 * two screen widths to the right, then fades it in and bounces it to the centre. After 4 s
 * StartGame throws the container left and fades the stage, and the fade's completion opens the
 * title page. ProcessAuthentication loads scores only when passed true, copying the local user's
 * score into the "highscore" pref.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SplashPage : GPage
{
	private FLabel _title;
	private FLabel _author;
	private FLabel _frameWork;
	private FLabel _frameWork2;
	private FLabel _music;
	
	private FContainer _hudHolder;
	private FContainer _backgroundHolder;
	
    public override void Start ()
    {
		_hudHolder = new FContainer();
		this.AddChild(_hudHolder);
		
		// The title
        _title = new FLabel("menu_16", "designed and programmed by");
		_title.scale = 0.5f;
        _title.y = 45;
		_title.color = UnityEngine.Color.white;
		
		// The author
		_author = new FLabel("menu_16", "ALEX RIVERS");
		_author.y = 0;
		_author.scale = 1f;
		_author.color = GMain.instance.aqua;
		
		// The framework label
		_frameWork = new FLabel("menu_16", "created using ");
		_frameWork.y = -40;
		_frameWork.x = -60;
		_frameWork.scale = 0.5f;
		_frameWork.color = UnityEngine.Color.white;
		
		// The framework label
		_frameWork2 = new FLabel("menu_16", "futile");
		_frameWork2.y = -40;
		_frameWork2.x = 140;
		_frameWork2.scale = 0.5f;
		_frameWork2.color = GMain.instance.yellow;
		
		// The music label
		_music = new FLabel("menu_16", "music by Sam Porter");
		_music.y = -62;
		_music.scale = 0.25f;
		_music.color = Color.gray;
		
        _hudHolder.alpha = 0f;
		// Starts two screen widths to the right; the bounce tween below brings it to x 0 while the
		// alpha fade starts after 0.2 s.
		_hudHolder.x = Futile.screen.width*2;
		_hudHolder.scaleY = 1f;
        
        _hudHolder.AddChild(_title);
		_hudHolder.AddChild(_author);
		_hudHolder.AddChild(_frameWork);
		_hudHolder.AddChild(_frameWork2);
		_hudHolder.AddChild(_music);
		
		Go.to(_hudHolder, 2f, new TweenConfig().setDelay(0.2f).floatProp("alpha",1f,false));
		Go.to(_hudHolder,1.5f, new TweenConfig().floatProp("x",0,false).setEaseType(EaseType.BounceOut));
		
		// With false, ProcessAuthentication does nothing, so no scores load from this call.
		ProcessAuthentication(false);
		
		// Runs on the GMain instance, so the page switch happens 4 s plus the 2 s fade after
		// Start.
		GMain.instance.StartCoroutine(StartGame());
    }
	
	private IEnumerator StartGame()
	{
		yield return new WaitForSeconds(4f);
		
		Go.to(_hudHolder,1.5f, new TweenConfig().floatProp("x",-Futile.screen.width*2,false).setEaseType(EaseType.ElasticIn));
		Go.to(this.stage,2f, new TweenConfig().floatProp("alpha", 0f, false).onComplete(HandleSceneTransition));
	}
	
	/// <summary>
	/// After 3 s, passes true only when the internet is reachable and the local user is
	/// authenticated, and false otherwise.
	/// </summary>
	private IEnumerator CheckGameCenter()
	{
    	yield return new WaitForSeconds(3f);
    
    	if(Application.internetReachability == NetworkReachability.NotReachable)
    	{
    		ProcessAuthentication(false);
    	}
    	else if(Social.localUser.authenticated == false)
    	{
    		ProcessAuthentication(false);
    	}
    	else if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                if(Social.localUser.authenticated == true)
                    ProcessAuthentication(true);
            }
        }
	
	/// <summary>
	/// The callback runs asynchronously once the scores arrive. Only entries whose userID matches
	/// the local user update the pref, with their value cast to int.
	/// </summary>
	private void ProcessAuthentication(bool success)
	{
		if(success)
		{	
			// Load the high scores
			Social.LoadScores( "com.garvelin.galaxoid.lb.ipad", scores => {
	    	// An empty result leaves "highscore" untouched.
	    	if (scores.Length > 0) {
		        foreach (IScore score in scores)
		        if(score.userID == Social.localUser.id)
		        {
		        	// Raises the stored value only: stored 500 with a leaderboard 750 becomes 750,
		        	// while a stored 900 stays. A missing key is set directly.
		        	if(PlayerPrefs.HasKey("highscore") && PlayerPrefs.GetInt("highscore") < (int)score.value)
		        	{
		        		PlayerPrefs.SetInt("highscore", (int)score.value);
					}
					else if(!PlayerPrefs.HasKey("highscore"))
					{
						PlayerPrefs.SetInt("highscore",(int)score.value);
					}
				}
	    	}
			});
		}
	}
    
    
    /// <summary>
    /// Static because it only calls GMain to switch to the title page.
    /// </summary>
    private static void HandleSceneTransition(AbstractTween tween)
	{
        GMain.instance.GoToPage(GPageType.TitlePage);
	}
    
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
    
    /// <summary>
    /// Subscribed while on stage, but does nothing per frame.
    /// </summary>
    private void HandleUpdate()
	{}
}
