// Replacement for the Futile 2D framework's entry point: the scene's Futile behaviour sets up the
// screen, stage, atlas manager and touch manager, and each frame it signals its listeners and
// redraws the stage. The screen is 1280x720; sound has no device here, so it is logged.
using System.Collections.Generic;
using UnityEngine;

public class Futile : MonoBehaviour
{
    public static Futile instance = null;
    public static FScreen screen;
    public static FAtlasManager atlasManager;
    public static FStage stage;
    public static FTouchManager touchManager;

    public delegate void FutileUpdateDelegate();

    public event FutileUpdateDelegate SignalUpdate;

    private Camera _camera;

    public Camera camera
    {
        get { return _camera; }
    }

    public void Init(FutileParams futileParams)
    {
        screen = new FScreen(futileParams);
        atlasManager = new FAtlasManager();
        stage = new FStage();
        touchManager = new FTouchManager();
        _camera = new Camera { backgroundColor = Color.black };
    }

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        touchManager.Update();
        SignalUpdate?.Invoke();
        stage.Redraw(false, false);
        FTextRenderer.DrawWhenDue(stage);
    }
}

public class FutileParams
{
    public Vector2 origin;
    public int targetFrameRate;
    public bool supportsLandscapeLeft;
    public bool supportsLandscapeRight;
    public bool supportsPortrait;
    public bool supportsPortraitUpsideDown;
    public bool shouldLerpToNearestResolutionLevel;
    public readonly List<FResolutionLevel> resLevels = new List<FResolutionLevel>();

    public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
    {
        this.supportsLandscapeLeft = supportsLandscapeLeft;
        this.supportsLandscapeRight = supportsLandscapeRight;
        this.supportsPortrait = supportsPortrait;
        this.supportsPortraitUpsideDown = supportsPortraitUpsideDown;
    }

    public FResolutionLevel AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
    {
        FResolutionLevel level = new FResolutionLevel { maxLength = maxLength, displayScale = displayScale, resourceScale = resourceScale, resourceSuffix = resourceSuffix };
        resLevels.Add(level);
        return level;
    }
}

public class FResolutionLevel
{
    public float maxLength;
    public float displayScale;
    public float resourceScale;
    public string resourceSuffix;
}

public class FScreen
{
    public float width;
    public float height;
    public float halfWidth;
    public float halfHeight;

    /// <summary>Uses the first resolution level long enough for the screen: 1280 at scale 1 here.</summary>
    public FScreen(FutileParams futileParams)
    {
        float length = System.Math.Max(Screen.width, Screen.height);
        FResolutionLevel level = futileParams.resLevels.Find(l => l.maxLength >= length) ?? futileParams.resLevels[futileParams.resLevels.Count - 1];
        width = Screen.width / level.displayScale;
        height = Screen.height / level.displayScale;
        halfWidth = width / 2f;
        halfHeight = height / 2f;
    }
}

public class FSoundManager
{
    /// <summary>
    /// Logs the name only and ignores volume, unlike Futile, which loads the clip from its
    /// resources and plays it.
    /// </summary>
    public static void PlaySound(string resourceName, float volume)
    {
        Debug.Log("sound: " + resourceName);
    }

    /// <summary>
    /// Logs the name only and ignores volume, unlike Futile, which loads the clip and starts it
    /// playing as music.
    /// </summary>
    public static void PlayMusic(string resourceName, float volume)
    {
        Debug.Log("music: " + resourceName);
    }
}
