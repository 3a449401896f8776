/*
 * Static helpers build Futile rectangles from one pixel_32x32 sprite stretched to the requested
 * size: bare, wrapped in an FContainer, or as a fill laid over a larger stroke sprite. Another
 * helper tests whether a sprite's x lies inside the screen minus a side margin. FDelayedCallback
 * pairs an action with a countdown and reports progress from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CyroToHelpers
{
    public CyroToHelpers()
    {
    }

    /// <summary>
    /// Only x is tested, against a 200-unit margin in from each edge of a screen centred on 0. For
    /// halfWidth 480, x from -280 to 280 counts as in view, and y is ignored.
    /// </summary>
    public static bool inViewPort(FSprite sprite)
    {
        if (sprite.x < -Futile.screen.halfWidth + 200.0f)
        {
            return false;
        }
        else
        {
            if (sprite.x > Futile.screen.halfWidth - 200.0f)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    public static void drawHitBox(FSprite sprite, Color color)
    {
    }

    /// <summary>
    /// Builds the same sprite as CreateRectFSprite and wraps it in a new container that holds only
    /// that child.
    /// </summary>
    public static FContainer CreateRect(float x, float y, float anchorX, float anchorY, float width, float height, Color color, float alpha)
    {
        FContainer cont = new FContainer();
        
        FSprite spr = new FSprite("pixel_32x32");
        spr.x = x;
        spr.y = y;
        spr.anchorX = anchorX;
        spr.anchorY = anchorY;
        spr.width = width;
        spr.height = height;
        spr.color = color;
        spr.alpha = alpha;

        cont.AddChild(spr);

        return cont;
    }

    public static FSprite CreateRectFSprite(float x, float y, float anchorX, float anchorY, float width, float height, Color color, float alpha)
    {
        FSprite spr = new FSprite("pixel_32x32");
        spr.x = x;
        spr.y = y;
        spr.anchorX = anchorX;
        spr.anchorY = anchorY;
        spr.width = width;
        spr.height = height;
        spr.color = color;
        spr.alpha = alpha;

        return spr;
    }

    /// <summary>
    /// Both sprites share one anchor. The stroke sits at (x, y), 2*strokeSize larger each way, and
    /// the fill shifts inward by strokeSize from anchored edges. With left anchor, x 10, width 100
    /// and stroke 2, the stroke spans 10 to 112 and the fill 12 to 112.
    /// </summary>
    public static FContainer CreateStrokedRect(float x, float y, string anchorX, string anchorY, float width, float height, Color color, float alpha, float strokeSize, Color strokeColor, float strokeAlpha)
    {
        FContainer cont = new FContainer();

        float nwidth = width + strokeSize * 2;
        float nheight = height + strokeSize * 2;

        float border_x = x;
        float border_y = y;
        float border_w = width;
        float border_h = height;

        float fill_x = x;
        float fill_y = y;

        float fill_axc = 0.5f;
        // Matching ignores case, and any other string keeps the centred anchor with no offset.
        switch (anchorX.ToLower())
        {
            case("left"):
                fill_axc = 0f;
                fill_x = x + strokeSize;
                break;
            case("center"):
                fill_axc = 0.5f;
                break;
            case("right"):
                fill_axc = 1f;
                fill_x = x - strokeSize;
                break;
        }

        float fill_ayc = 0.5f;
        // Top and bottom shift the fill inward from the stroke's anchored edge, as left and right
        // do.
        switch (anchorY.ToLower())
        {
            case ("top"):
                fill_y = y - strokeSize;
                fill_ayc = 1f;
                break;
            case ("center"):
                fill_ayc = 0.5f;
                break;
            case ("bottom"):
                fill_y = y + strokeSize;
                fill_ayc = 0f;
                break;
        }

        FSprite strokeSpr = new FSprite("pixel_32x32");
        strokeSpr.x = border_x;
        strokeSpr.y = border_y;
        strokeSpr.anchorX = fill_axc;
        strokeSpr.anchorY = fill_ayc;
        strokeSpr.width = nwidth;
        strokeSpr.height = nheight;
        strokeSpr.color = strokeColor;
        strokeSpr.alpha = strokeAlpha;
        FSprite bgSpr = new FSprite("pixel_32x32");
        bgSpr.x = fill_x;
        bgSpr.y = fill_y;
        bgSpr.anchorX = fill_axc;
        bgSpr.anchorY = fill_ayc;
        bgSpr.width = border_w;
        bgSpr.height = border_h;
        bgSpr.color = color;
        bgSpr.alpha = alpha;

        // The fill is added after the stroke, so it draws over it and only the border stays
        // visible.
        cont.AddChild(strokeSpr);
        cont.AddChild(bgSpr);

        return cont;
    }

    private static Dictionary<string, int> _assetsDict;
    private static Dictionary<string, int> _assetsLeftDownDict;
}

/// <summary>
/// Nothing here counts timeRemaining down or calls func; the owner must do both.
/// </summary>
public class FDelayedCallback
{
    public FDelayedCallback(Action func, float delayTime)
    {
        this.func = func;
        this.delayTime = delayTime;
        this.timeRemaining = delayTime;
    }

    public float percentComplete
    {
        get
        {
            // Delay 2 with 0.5 remaining gives 0.75, and a negative remaining clamps to 1.
            return Mathf.Clamp01(1f - (this.timeRemaining / this.delayTime));
        }
    }

    public float delayTime;
    public float timeRemaining;
    public Action func;
}
