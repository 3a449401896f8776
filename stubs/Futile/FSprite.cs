// Replacement for the Futile 2D framework's sprites and labels: a sprite takes its size from its
// atlas element, a label measures its text with its font's glyphs.
using System;
using UnityEngine;

public class FFacetNode : FNode
{
}

/// <summary>A node drawn from an atlas element: its colour, and its anchor, the point its position names.</summary>
public class FFacetElementNode : FFacetNode
{
    protected FAtlasElement _element;
    protected float _anchorX = 0.5f;
    protected float _anchorY = 0.5f;
    protected Color _color = Color.white;

    public FAtlasElement element
    {
        get { return _element; }
        set { _element = value; }
    }

    public virtual Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public virtual float anchorX
    {
        get { return _anchorX; }
        set { _anchorX = value; }
    }

    public virtual float anchorY
    {
        get { return _anchorY; }
        set { _anchorY = value; }
    }
}

public class FSprite : FFacetElementNode
{
    protected FSprite() : base()
    {
    }

    public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName))
    {
    }

    public FSprite(FAtlasElement element) : base()
    {
        _element = element;
    }

    /// <summary>The element's width times scaleX; setting it changes scaleX.</summary>
    public virtual float width
    {
        get { return _scaleX * _element.sourceSize.x; }
        set { _scaleX = value / _element.sourceSize.x; }
    }

    public virtual float height
    {
        get { return _scaleY * _element.sourceSize.y; }
        set { _scaleY = value / _element.sourceSize.y; }
    }

    /// <summary>The element's rect around the anchor, in the sprite's own space.</summary>
    public virtual Rect localRect
    {
        get
        {
            float w = _element.sourceSize.x;
            float h = _element.sourceSize.y;
            return new Rect(-_anchorX * w, -_anchorY * h, w, h);
        }
    }

    public virtual void UpdateLocalVertices()
    {
        // localRect is worked out from the element and the anchors each time it is read, so there
        // is nothing kept here to bring up to date.
    }

    /// <summary>The sprite's rect in its container's space: scaled and moved, not rotated.</summary>
    public Rect GetTextureRectRelativeToContainer()
    {
        return localRect.CloneAndScaleThenOffset(_scaleX, _scaleY, _x, _y);
    }
}

public class FSliceSprite : FSprite
{
}

public class FLabel : FFacetElementNode
{
    private readonly FFont _font;
    private string _text;

    public FLabel(string fontName, string text) : base()
    {
        _font = Futile.atlasManager.GetFontWithName(fontName);
        _element = _font.element;
        this.text = text;
    }

    /// <summary>Lines are split at '\n'.</summary>
    public string text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }

    /// <summary>The text's rect around the anchor in the label's own space: the widest line, and a line height per line.</summary>
    public virtual Rect textRect
    {
        get
        {
            string[] lines = _text.Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                width = Math.Max(width, _font.Measure(line));
            }
            float height = lines.Length * _font.lineHeight;
            return new Rect(-_anchorX * width, -_anchorY * height, width, height);
        }
    }
}
