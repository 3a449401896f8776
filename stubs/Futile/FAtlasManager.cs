// Replacement for the Futile 2D framework's atlas manager: it reads TexturePacker's JSON hash for an
// atlas and BMFont's text format for a font from the Resources folder beside the program. No images
// are loaded: the renderer here draws text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class FAtlasElement
{
    public string name;
    public Vector2 sourceSize;
}

public class FFont
{
    public string name;
    public FAtlasElement element;
    public float lineHeight;
    public readonly Dictionary<char, float> advances = new Dictionary<char, float>();

    public float Measure(string line)
    {
        float width = 0f;
        foreach (char letter in line)
        {
            advances.TryGetValue(letter, out float advance);
            width += advance;
        }
        return width;
    }
}

public class FAtlasManager
{
    private readonly Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();
    private readonly Dictionary<string, FFont> _fonts = new Dictionary<string, FFont>();

    /// <summary>Loads Resources/{atlasPath}.txt; each frame's name loses its ".png".</summary>
    public void LoadAtlas(string atlasPath)
    {
        using JsonDocument atlas = JsonDocument.Parse(ReadResource(atlasPath));
        foreach (JsonProperty frame in atlas.RootElement.GetProperty("frames").EnumerateObject())
        {
            JsonElement size = frame.Value.GetProperty("sourceSize");
            string name = Path.ChangeExtension(frame.Name, null);
            _elements[name] = new FAtlasElement
            {
                name = name,
                sourceSize = new Vector2(size.GetProperty("w").GetSingle(), size.GetProperty("h").GetSingle())
            };
        }
    }

    /// <summary>Loads the BMFont text file Resources/{configPath}.txt, whose glyphs lie on the element named.</summary>
    public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
    {
        FFont font = new FFont { name = name, element = GetElementWithName(elementName) };
        foreach (string line in ReadResource(configPath).Split('\n'))
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string pair in line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                if (parts.Length == 2)
                {
                    values[parts[0]] = parts[1];
                }
            }
            if (line.StartsWith("common "))
            {
                font.lineHeight = float.Parse(values["lineHeight"], CultureInfo.InvariantCulture);
            }
            else if (line.StartsWith("char "))
            {
                font.advances[(char)int.Parse(values["id"])] = float.Parse(values["xadvance"], CultureInfo.InvariantCulture);
            }
        }
        _fonts[name] = font;
    }

    /// <summary>Fails, as Futile does, on a name that no loaded atlas holds.</summary>
    public FAtlasElement GetElementWithName(string elementName)
    {
        if (elementName == null || !_elements.TryGetValue(elementName, out FAtlasElement element))
        {
            throw new KeyNotFoundException("Couldn't find element named '" + elementName + "'");
        }
        return element;
    }

    public FFont GetFontWithName(string fontName)
    {
        if (fontName == null || !_fonts.TryGetValue(fontName, out FFont font))
        {
            throw new KeyNotFoundException("Couldn't find font named '" + fontName + "'");
        }
        return font;
    }

    private static string ReadResource(string path)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt"));
    }
}
