// Replacement for the Futile 2D framework's button: a sprite with an optional label that signals
// press and release from touches on the sprite while it is enabled.
using UnityEngine;

/// <summary>
/// Swaps the sprite to its down element and signals press when a touch begins on the sprite while
/// the button is enabled, then swaps back and signals release or release-outside by where the touch
/// ends, taking touches only while on the stage.
/// </summary>
public class FButton : FContainer
{
    public delegate void ButtonSignalDelegate(FButton button);

    public event ButtonSignalDelegate SignalPress;
    public event ButtonSignalDelegate SignalRelease;
    public event ButtonSignalDelegate SignalReleaseOutside;

    private readonly FSprite _sprite;
    private readonly FAtlasElement _upElement;
    private readonly FAtlasElement _downElement;
    private readonly string _clickSoundName;
    private FLabel _label;

    public FButton(string upElementName) : this(upElementName, upElementName, null)
    {
    }

    public FButton(string upElementName, string downElementName, string clickSoundName) : base()
    {
        _upElement = Futile.atlasManager.GetElementWithName(upElementName);
        _downElement = Futile.atlasManager.GetElementWithName(downElementName);
        _clickSoundName = clickSoundName;
        _sprite = new FSprite(_upElement);
        AddChild(_sprite);
        isEnabled = true;
    }

    public FSprite sprite
    {
        get { return _sprite; }
    }

    public FLabel label
    {
        get { return _label; }
    }

    public bool isEnabled { get; set; }

    public virtual FLabel AddLabel(string fontName, string text, Color color)
    {
        _label = new FLabel(fontName, text);
        _label.color = color;
        AddChild(_label);
        return _label;
    }

    public override void HandleAddedToStage()
    {
        base.HandleAddedToStage();
        Futile.touchManager.AddButton(this);
    }

    public override void HandleRemovedFromStage()
    {
        base.HandleRemovedFromStage();
        Futile.touchManager.RemoveButton(this);
    }

    /// <summary>Takes a touch that begins on the sprite while the button is enabled.</summary>
    internal bool HandleTouchBegan(Vector2 stagePosition)
    {
        if (!isEnabled || !Contains(stagePosition))
        {
            return false;
        }
        _sprite.element = _downElement;
        if (_clickSoundName != null)
        {
            FSoundManager.PlaySound(_clickSoundName, 1f);
        }
        SignalPress?.Invoke(this);
        return true;
    }

    internal void HandleTouchEnded(Vector2 stagePosition)
    {
        _sprite.element = _upElement;
        if (Contains(stagePosition))
        {
            SignalRelease?.Invoke(this);
        }
        else
        {
            SignalReleaseOutside?.Invoke(this);
        }
    }

    private bool Contains(Vector2 stagePosition)
    {
        return _sprite.localRect.Contains(_sprite.OtherToLocal(Futile.stage, stagePosition));
    }
}
