/*
 * Runs the game's single scene controller: Start publishes the static instance, starts async
 * platform requests for the gamer ID, product list and receipts, sets up Futile's resolutions,
 * atlases and fonts, then shows the splash page. Platform callbacks fill the price strings, cache
 * the gamer ID in PlayerPrefs and store an MD5 of the gamer ID plus the first receipt's
 * identifier, which FullGame later recomputes and compares. GoToPage keeps exactly one GPage on
 * the stage at a time. The many public fields are shared state that pages read and write through
 * the static instance, such as score, movement flags and play-field bounds. Awake registers the
 * listeners before Start issues any request, and OnDestroy unregisters them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System;
using System.IO;

/// <summary>
/// Implements the OuyaSDK listener interfaces so the SDK can call back into this object; the six
/// registered in Awake are the ones unregistered in OnDestroy.
/// </summary>
public class GMain : MonoBehaviour, OuyaSDK.IMenuButtonUpListener, OuyaSDK.IMenuAppearingListener, OuyaSDK.IResumeListener, OuyaSDK.IFetchGamerUUIDListener, OuyaSDK.IGetProductsListener, OuyaSDK.IPurchaseListener, OuyaSDK.IGetReceiptsListener {

	public System.Boolean specialOfferWindow;
	
	public System.Boolean tutorialWindow;
	
	public const int scoreMutliplierBlinkTweenId = 111;
	
	//in game music BPM
	public const float inGameOneBPM = 120f;
	public const float inGameTwoBPM = 120f;
	public const float inGameThreeBPM = 140f;
	public const float inGameFourBPM = 120;
	public const float inGameFiveBPM = 130;
	public const float bossBPM = 80;
	
	//URL to the dreamlo webservice
	public string dreamloWebserviceURL = "https://www.dreamlo.com/lb/";
	
	//your dreamlo private code
	public string privateCode = "YOUR_DREAMLO_PRIVATE_CODE";
	
	//your dreamlo public code
	public string publicCode = "YOUR_DREAMLO_PUBLIC_CODE";
	
	//list all the bitmap fonts we use (watch out for lower case)
	public string font1 = "phaserbank_font_12"; 	//no lower cases
	public string font2= "abstract_font_12"; 	    //all caps
	public string font3 = "bitlow_font_12";		    //lower + upper
	public string font4 = "menu_16";		  	    //lower + upper
	
	public dreamloLeaderBoard dl;
	
	/// <summary>
	/// Assigned in Start rather than Awake, so it stays null until this object's Start has run;
	/// OuyaPurchaseOnSuccess reads it.
	/// </summary>
	public static GMain instance;
	
	public Color32 yellow = new Color32(246, 215, 2, 255);
	
	public Color32 orange = new Color32(253, 166, 50, 255);
	
	public Color32 green = new Color32(119, 203, 61, 255);
	
	public Color32 aqua = new Color32(58, 166, 169, 255);
	
	public Color32 pink = new Color32(220, 106, 165, 255);
	
	public Color32 purple = new Color32(57, 54, 123, 255);
	
	public Color32 red = new Color32(236, 62, 62, 255);
	
	public Color32 gray = new Color32(135, 135, 135, 255);
	
	public Color32 pinkTripper = new Color32(255, 29, 103, 255);
	
	public Color32 burntOrange = new Color32(255, 127, 7, 255);
	
	public Color32 yellowTripper = new Color32(247, 255, 28, 255);
	
	public Color32 hudRectColor = new Color32(30, 30, 30, 255);
		
	
	/// <summary>
	/// Starts as TitlePage, so a GoToPage(TitlePage) call before any other page returns early
	/// without building a page.
	/// </summary>
	private GPageType _currentPageType = GPageType.TitlePage;
	
	private GPage _currentPage;
	
	private FStage _stage;

	/// <summary>
	/// Stays empty until the fetch callback fires, so FullGame run before then hashes only the
	/// product identifier.
	/// </summary>
	public string m_gamerUUID = string.Empty;

	private List<OuyaSDK.Product> m_products = new List<OuyaSDK.Product>();
	private List<OuyaSDK.Receipt> m_receipts = new List<OuyaSDK.Receipt>();
	
	public WeaponType weaponType;
	
	public string weaponInfo;
	
	public int score;
	
	public int breakoutEnemiesKilled = 0;
	
	public int level;
	
	public int lifeBonusCount;
	
	public int tutorialSegement = 0;
	
	public bool tutorialWait;
	
	public bool tutorial = false;
	
	public bool startedFromStatsPage;
	
    // MD5 Hashing
    public string CreateMD5Hash(string input)
    {
        // Use input string to calculate MD5 hash
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
        byte[] hashBytes = md5.ComputeHash(inputBytes);
 
        // Convert the byte array to hexadecimal string
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            sb.Append(hashBytes[i].ToString("X2"));
        }
        return sb.ToString();
    }

   /// <summary>
   /// Both resume handlers re-request receipts, so the stored purchase hash is refreshed whenever
   /// the app comes back.
   /// </summary>
   public void OuyaOnResume()
    {
		OuyaSDK.requestReceiptList();
		Debug.Log("Resume!");
    }
	
	void OnResume()
    {
		OuyaSDK.requestReceiptList();	
		Debug.Log("Resume!");
    }

	public void GetReceipts() {
		OuyaSDK.requestReceiptList();
	}

	void Awake()
    {
		// Seeding empty strings means both keys exist from the first run on, so the HasKey test in
		// FullGame normally passes.
		if(!PlayerPrefs.HasKey("pcheese")) {
		
			PlayerPrefs.SetString("pcheese", string.Empty);
			
		}
		
		if(!PlayerPrefs.HasKey("guber")) {
		
			PlayerPrefs.SetString("guber", string.Empty);
			
		}
		
		// On the first run this stores "238"; on every later run the else branch stores "239".
		if (!PlayerPrefs.HasKey("spunge")) {
			
			PlayerPrefs.SetString("spunge", "238");
			
		} else if (PlayerPrefs.HasKey("spunge")) {
			
			PlayerPrefs.SetString("spunge", "239");
			
		}
		
		// Registration happens here so that the requests made later in Start already have a
		// receiver for their callbacks.
		OuyaSDK.registerFetchGamerUUIDListener(this);
		OuyaSDK.registerGetProductsListener(this);
		OuyaSDK.registerGetReceiptsListener(this);
		OuyaSDK.registerPurchaseListener(this);
		OuyaSDK.registerMenuAppearingListener(this);
		OuyaSDK.registerMenuButtonUpListener(this);
    }

	void OnApplicationQuit() {
	
	}
	
    public void OuyaMenuAppearing()
    {
    }
    public void OuyaMenuButtonUp()        
    {
    }
	
	void OnDestroy() {
		OuyaSDK.unregisterFetchGamerUUIDListener(this);
		OuyaSDK.unregisterGetProductsListener(this);
		OuyaSDK.unregisterGetReceiptsListener(this);
		OuyaSDK.unregisterPurchaseListener(this);
		OuyaSDK.unregisterMenuAppearingListener(this);
		OuyaSDK.unregisterMenuButtonUpListener(this);
	}
	
    public void OuyaFetchGamerUUIDOnSuccess(string gamerUUID)
    {
		m_gamerUUID = gamerUUID;
		
		// The cached ID lets the failure handler restore the last known ID when fetching fails.
		PlayerPrefs.SetString("guber", m_gamerUUID);
    }
	
    public void OuyaFetchGamerUUIDOnFailure(int errorCode, string errorMessage)
    {
		// Returns the cached ID, which is the empty string seeded in Awake if no fetch has ever
		// succeeded.
		m_gamerUUID = PlayerPrefs.GetString("guber");
    }
	
    public void OuyaFetchGamerUUIDOnCancel()
    {
        Debug.Log ("Fetch GamerID Cancelled");
    }
	
	   // Get Products via OuyaSDK
	private Dictionary<string, OuyaSDK.Product> productDictionary = new Dictionary<string, OuyaSDK.Product>();

	public void OuyaGetProductsOnSuccess(List<OuyaSDK.Product> products)
    {	
        // The dictionary is rebuilt from scratch on each success; Add throws if the list has two
        // products with the same identifier.
        productDictionary.Clear();
		foreach( OuyaSDK.Product p in products )
        {
			string identifier = p.getIdentifier();
			Debug.Log(identifier);
			productDictionary.Add(identifier, p);
        }	
		
		// Cents divided by a decimal 100 stays exact, e.g. 499 becomes 4.99, and "c" formats it in
		// the current culture's currency. If either identifier is missing, the indexer throws
		// KeyNotFoundException and neither price string is set.
		decimal discountPriceD = productDictionary["galaxoid_full_game_discount"].getPriceInCents() / 100M;
		discountPrice = discountPriceD.ToString("c");
		
		decimal regularPriceD = productDictionary["galaxoid_full_game"].getPriceInCents() / 100M;
		regularPrice = regularPriceD.ToString("c");
		
		Debug.Log(productDictionary.Count);
    }
	
    public void OuyaGetProductsOnFailure(int errorCode, string errorMessage)
    {
        Debug.LogError (String.Format("OuyaGetProductsOnFailure: error={0} errorMessage={1}", errorCode, errorMessage));
    }
	
    public void OuyaGetProductsOnCancel()
    {
		Debug.LogError ("OuyaGetProductsOnCancel:");
    }
	
	
	/// <summary>
	/// Local times are first converted to UTC, and the epoch is built with the same Kind so the
	/// subtraction compares like with like. Convert.ToInt64 rounds the seconds to the nearest whole
	/// number, e.g. 1970-01-01 00:01:00 UTC gives 60.
	/// </summary>
	public static Int64 ToUnixTimestamp(DateTime target) {
		if (target.Kind == DateTimeKind.Local) { target = target.ToUniversalTime(); }
        var date = new DateTime(1970, 1, 1, 0, 0, 0, target.Kind);
        var unixTimestamp = Convert.ToInt64((target - date).TotalSeconds);

        return unixTimestamp;
    }
	
	/// <summary>
	/// Returns true only when the stored "pcheese" value equals the MD5 of the current gamer ID
	/// joined with either full-game identifier. The result depends on m_gamerUUID, so a different
	/// or missing gamer ID makes it false.
	/// </summary>
	public bool FullGame() {
		
		bool fullGame = false;
		
		if(PlayerPrefs.HasKey("pcheese") && PlayerPrefs.HasKey("guber")) {
			
			string hash1 = CreateMD5Hash(m_gamerUUID+"galaxoid_full_game");
			string hash2 = CreateMD5Hash(m_gamerUUID+"galaxoid_full_game_discount");
			
			if(PlayerPrefs.GetString("pcheese") == hash1 || PlayerPrefs.GetString("pcheese") == hash2) {
				
				fullGame = true;
				
			} else {
				
				fullGame = false;
				
			}
			
		}
		
		return fullGame;
		
	}
	
	public void OuyaGetReceiptsOnSuccess(List<OuyaSDK.Receipt> receipts)
    {	
        m_receipts.Clear();
		foreach( OuyaSDK.Receipt r in receipts )
        {
           	m_receipts.Add(r);
        }
		
		// Only the first receipt's identifier is hashed, whatever the number of receipts.
		if(m_receipts.Count != 0) {
		
			string hash = CreateMD5Hash(m_gamerUUID+m_receipts[0].getIdentifier());
	
			PlayerPrefs.SetString("pcheese", hash);		
			
			FullGame();	
			
		} else {
			
			// A three-character value can never equal a 32-character hash, so after this FullGame
			// returns false.
			PlayerPrefs.SetString("pcheese", "123");		
						
		}
		
    }
	
    public void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage)
    {
		
        Debug.LogError (String.Format("RECEIPT FAILURE: error={0} errorMessage={1}", errorCode, errorMessage));
		Debug.Log("FUCKED");
    }
	
    public void OuyaGetReceiptsOnCancel()
    {
		Debug.LogError ("OuyaGetReceiptsOnCancel:");
    }
	
    // Request Purchase
    public void OuyaPurchaseOnSuccess(OuyaSDK.Product product)
    {
        OuyaSDK.requestReceiptList();
		
		if(_currentPageType == GPageType.TitlePage) {
			
			TitlePage.RemoveLock(_currentPage as TitlePage);
			
		}
		
		if(instance.specialOfferWindow) {
			
			if(_currentPageType == GPageType.TitlePage) {
			
				TitlePage.ExitSpecialWindow(_currentPage as TitlePage);
				
				TitlePage.EnableMenu(_currentPage as TitlePage);
			
			} else if(_currentPageType == GPageType.GameOverPage) {
			
				GameOverPage.ExitSpecialWindow(_currentPage as GameOverPage);
				
				GameOverPage.EnableMenu(_currentPage as GameOverPage);
			
			}
		
		}		
		
		Debug.Log("PURCHASE SUCESS ----------> "+product.getName());
		
    }
	
    public void OuyaPurchaseOnFailure(int errorCode, string errorMessage)
    {
		Debug.LogError (String.Format("PURCHASE FUCK: error={0} errorMessage={1}", errorCode, errorMessage));
    }
	
    public void OuyaPurchaseOnCancel()
    {
        Debug.LogError ("OuyaPurchaseOnCancel:");
    }
	
    // Gamer Inventory Query
    public void GetProducts( )
    {
        // The result arrives asynchronously in OuyaGetProductsOnSuccess, which fills
        // productDictionary and the price strings.
        List<OuyaSDK.Purchasable> purchaseableProducts = new List<OuyaSDK.Purchasable>();
		
		foreach( string identifier in OuyaGameObject.Singleton.Purchasables ) {
		
			purchaseableProducts.Add( new OuyaSDK.Purchasable( identifier ));
		
		}   
        
		OuyaSDK.requestProductList( purchaseableProducts );
    }
	
	public void BuyProduct() {
		
		// Needs the products callback to have run first; before that the indexer throws. This
		// always buys the regular product, not the discount one.
		OuyaSDK.Product product = productDictionary["galaxoid_full_game"];
		
		OuyaSDK.requestPurchase(product.getIdentifier());
		
	}
	
	public void FetchGAMER() {
		
		OuyaSDK.fetchGamerUUID();
		
	}
	
	//stop hanging tweens
	public void RemoveTweensWithId(int id) {
		
		// Go.tweensWithId may return null, so the null check comes before the loop.
		List<AbstractTween> tList = Go.tweensWithId(id);
		
		if(tList != null) {
			
			foreach (Tween tween in tList) {
				
                Go.removeTween(tween);
				
            }
			
		}
		
	}


	public UnityEngine.Color32 RandomColor(byte alpha) {
				
		// The casts truncate the fractions, e.g. 130.7 becomes 130, and the lower bound of 65
		// keeps every channel away from dark values.
		Color32 color = new Color32((byte)RXRandom.Range(65f,255f), (byte)RXRandom.Range(65f, 255f), (byte)RXRandom.Range(65f, 255f), alpha);
		
		return color;
		
	}

	
	void Start () 
	{
		// The offsets are set before the bounds at the end of Start use gameScreenOffset.
		gameScreenOffset = 250;
		
		hudOffsetHorizontal = 45;
		
		hudOffsetVertical = 25;
		
		instance = this;
		
		dl = dreamloLeaderBoard.GetSceneDreamloLeaderboard();
		
		OuyaSDK.fetchGamerUUID();
		
		GetProducts();
		
		OuyaSDK.requestReceiptList();
		
		FutileParams fparams = new FutileParams(true,true,false,false);
        
        fparams.AddResolutionLevel(1280f	,	1f	,	1f	,	""	);
        fparams.AddResolutionLevel(1366f	,	1f	,	1f	,	""	);
        // Screens up to 1920 wide use display scale 1.5, so sprites draw larger there; with
        // lerping off, each level's scale is used as given.
        fparams.AddResolutionLevel(1920f	,	1.5f	,	1f	,	""	); 
        fparams.shouldLerpToNearestResolutionLevel = false;
            
        fparams.supportsLandscapeLeft = true;
        fparams.supportsLandscapeRight = true;
            
        fparams.origin = new Vector2(0.5f, 0.5f);
       	fparams.targetFrameRate = 90;
		
		// Init has to run before atlases load and before Futile.stage is read.
		Futile.instance.Init( fparams );
		
        // Texture Atlas For Sprite Loading
		Futile.atlasManager.LoadAtlas("Atlases/galaxoid_unity");
		Futile.atlasManager.LoadAtlas("Atlases/galaxoid_ouya");
		
		// Bitmap Fonts
		Futile.atlasManager.LoadFont(font1, font1, "Atlases/" + font1 ,0,0);
		Futile.atlasManager.LoadFont(font2, font2, "Atlases/" + font2 ,0,0);
		Futile.atlasManager.LoadFont(font3, font3, "Atlases/" + font3 ,0,0);
		Futile.atlasManager.LoadFont(font4, font4, "Atlases/" + font4 ,0,0);

		_stage = Futile.stage;

		// The bounds are assigned only after this call, so the splash page's Start still sees them
		// as zero.
		GoToPage(GPageType.SplashPage);
		
		// With the origin at the screen centre, a 1280-wide screen gives halfWidth 640, so
		// leftSide is -640+250 = -390 and rightSide is 390.
		leftSide = -Futile.screen.halfWidth+gameScreenOffset;
			
		rightSide = Futile.screen.halfWidth-gameScreenOffset;
			
		top = Futile.screen.halfHeight;
			
		bottom = -Futile.screen.halfHeight;    

	}
	
	void ProcessAuthentication(bool success)
	{
		if (success)
		{
		}
		else
		{
		}
	}
	
	
	/// <summary>
	/// Asking for the page that is already showing returns at once, so that page is not rebuilt or
	/// restarted. A type with no branch below leaves the current page and type as they are.
	/// </summary>
	public void GoToPage(GPageType pageType) 
	{
		if(_currentPageType == pageType)
		{
			return;
		}
		
		GPage newPage = null; //local ref, pointer
		
		if(pageType == GPageType.SplashPage) 
		{
			newPage = new SplashPage();
		}
		else if(pageType == GPageType.StatsPage) 
		{
			newPage = new StatsPage();
		} 
		else if(pageType == GPageType.GameOverPage) 
		{
			newPage = new GameOverPage();
		}
		else if(pageType == GPageType.TitlePage) 
		{
			newPage = new TitlePage();
		}	
		else if(pageType == GPageType.InGamePage) 
		{
			newPage = new InGamePage();
		}	
		else if(pageType == GPageType.ScoresPage) 
		{
			newPage = new ScoresPage();
		}	

		if(newPage != null) 
		{
			// The old page is removed before the new one is added, and the new page's Start runs
			// only once it is on the stage.
			_currentPageType = pageType;

			if(_currentPage != null) 
			{

				_stage.RemoveChild(_currentPage);
			}
			
			_currentPage = newPage;
			
			_stage.AddChild(_currentPage);

			_currentPage.Start();
		}
	}
	
	public string discountPrice;
	public string regularPrice;
	
	public float shotsFired;
	public float shotsHit;
	public float shotAccuracy;
	
	//field scroll left and right amount (horizonatally and vertically)
	public float gameScreenOffset;
	public float hudOffsetHorizontal;
	public float hudOffsetVertical;
	
	//player x
	public float playerX;
	
	public float leftSide;
	public float rightSide;
	public float top;
	public float bottom;

	public bool moveLeftPressed;
	
	public bool moveRightPressed;
	
	public bool moveUpPressed;
	
	public bool moveDownPressed;
		
	//enemy one movement
	public bool enemyVerticalMovement;
	
	public bool enemyLeft;
	
	public bool movementCon;
	
	/// <summary>
	/// Starts as "right" and "down", which matches enemyRight defaulting to true.
	/// </summary>
	public string enemyHorizontalDirection = "right";
	
	public string enemyVerticalDirection = "down";
	
	public bool enemyRight = true;
	
	//scoring
	
	public int maxScoreCoinBonus;
	
	public int maxEnemyOneScoreGroup;
	
	public int maxEnemyOneScoreBreakout;
	
	public int maxEnemyOneScoreSpecial;
	
	public int maxEnemyOneBossScore;
	
	public int maxEnemyTwoScoreGroup;
	
	public int maxEnemyTwoScoreBreakout;
	
	public int maxEnemyTwoScoreSpecial;
	
	public int maxEnemyTwoBossScore;
	
	public int maxEnemyThreeScoreGroup;
	
	public int maxEnemyThreeScoreBreakout;
	
	public int maxEnemyThreeScoreSpecial;
	
	public int maxEnemyThreeBossScore;
	
	public int maxEnemyFourScoreGroup;
	
	public int maxEnemyFourScoreBreakout;
	
	public int maxEnemyFourScoreSpecial;
	
	public int maxEnemyFourBossScore;
	
	public int maxEnemyFiveScoreGroup;
	
	public int maxEnemyFiveScoreBreakout;
	
	public int maxEnemyFiveScoreSpecial;
	
	public int maxEnemyFiveBossScore;	

}
