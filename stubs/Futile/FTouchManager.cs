// Replacement for the Futile 2D framework's touch manager: each frame it reads the engine's touches,
// turns them into stage coordinates, hands them all to the multi-touch targets and gives each
// single touch to the button it began on.
using System.Collections.Generic;
using UnityEngine;

public struct FTouch
{
    public int fingerId;
    public Vector2 position;
    public TouchPhase phase;
}

public interface FMultiTouchableInterface
{
    void HandleMultiTouch(FTouch[] touches);
}

public class FTouchManager
{
    private readonly List<FMultiTouchableInterface> _multiTouchTargets = new List<FMultiTouchableInterface>();
    private readonly List<FButton> _buttons = new List<FButton>();
    private readonly Dictionary<int, FButton> _pressedButtons = new Dictionary<int, FButton>();

    public void AddMultiTouchTarget(FMultiTouchableInterface touchable)
    {
        _multiTouchTargets.Add(touchable);
    }

    public void RemoveMultiTouchTarget(FMultiTouchableInterface touchable)
    {
        _multiTouchTargets.Remove(touchable);
    }

    internal void AddButton(FButton button)
    {
        _buttons.Add(button);
    }

    internal void RemoveButton(FButton button)
    {
        _buttons.Remove(button);
    }

    /// <summary>Touch positions are screen pixels from the lower left; the stage's origin is its centre.</summary>
    public void Update()
    {
        Touch[] touches = Input.touches;
        if (touches.Length == 0)
        {
            return;
        }
        FTouch[] fTouches = new FTouch[touches.Length];
        for (int i = 0; i < touches.Length; i++)
        {
            fTouches[i].fingerId = touches[i].fingerId;
            fTouches[i].phase = touches[i].phase;
            fTouches[i].position = new Vector2(touches[i].position.x - Futile.screen.halfWidth, touches[i].position.y - Futile.screen.halfHeight);
        }
        foreach (FMultiTouchableInterface target in _multiTouchTargets.ToArray())
        {
            target.HandleMultiTouch(fTouches);
        }
        foreach (FTouch touch in fTouches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                // The button added last is drawn in front, so it is asked first.
                for (int i = _buttons.Count - 1; i >= 0; i--)
                {
                    if (_buttons[i].HandleTouchBegan(touch.position))
                    {
                        _pressedButtons[touch.fingerId] = _buttons[i];
                        break;
                    }
                }
            }
            else if (touch.phase == TouchPhase.Ended && _pressedButtons.Remove(touch.fingerId, out FButton button))
            {
                button.HandleTouchEnded(touch.position);
            }
        }
    }
}
