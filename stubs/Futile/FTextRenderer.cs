// Stand-in for Futile's renderer (there is no GPU here): while the start runs in a terminal it draws
// the stage as text about 10 times a second, each visible label's text and each visible sprite as
// one character at its stage position. Alpha is multiplied down the tree; what cannot be seen is
// skipped.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class FTextRenderer
{
    public static bool isEnabled;

    private static float _lastDraw = -1f;

    private static readonly (string prefix, char letter)[] _letters =
    {
        ("player", 'A'), ("enemy", 'M'), ("bullet", '|'), ("laser", '!'), ("life", '+'), ("black_hole", 'o'),
        ("pixel_6x6", '$'), ("OUYA_O", 'O'), ("OUYA_U", 'U'), ("OUYA_L1", 'L'), ("OUYA_LS", '+'),
    };

    internal static void DrawWhenDue(FStage stage)
    {
        if (!isEnabled || Time.realtimeSinceStartup - _lastDraw < 0.1f)
        {
            return;
        }
        _lastDraw = Time.realtimeSinceStartup;
        int columns = 120;
        int rows = 40;
        try
        {
            columns = Console.WindowWidth;
            rows = Console.WindowHeight - 1;
        }
        catch (System.IO.IOException)
        {
        }
        Console.Out.Write("\x1b[H" + Render(stage, columns, rows));
        Console.Out.Flush();
    }

    /// <summary>The stage as rows of text: sprites first, then labels over them.</summary>
    public static string Render(FStage stage, int columns, int rows)
    {
        char[,] grid = new char[rows, columns];
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                grid[row, column] = ' ';
            }
        }
        List<FLabel> labels = new List<FLabel>();
        Draw(stage, 1f, grid, labels);
        foreach (FLabel label in labels)
        {
            DrawLabel(label, grid);
        }
        StringBuilder text = new StringBuilder();
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                text.Append(grid[row, column]);
            }
            if (row < rows - 1)
            {
                text.Append('\n');
            }
        }
        return text.ToString();
    }

    private static void Draw(FNode node, float parentAlpha, char[,] grid, List<FLabel> labels)
    {
        float alpha = parentAlpha * node.alpha;
        if (alpha <= 0.01f || node.scaleX == 0f || node.scaleY == 0f)
        {
            return;
        }
        switch (node)
        {
            case FContainer container:
                foreach (FNode child in container.children)
                {
                    Draw(child, alpha, grid, labels);
                }
                break;
            case FLabel label:
                labels.Add(label);
                break;
            case FSprite sprite:
                Rect rect = sprite.localRect;
                // A faint sprite, such as a background star, is a dot.
                Put(grid, sprite.LocalToStage(new Vector2(rect.x + rect.width / 2f, rect.y + rect.height / 2f)), alpha < 0.5f ? '.' : LetterFor(sprite.element.name));
                break;
            case FParticleSystem particles:
                foreach (FParticleSystem.Particle particle in particles.particles)
                {
                    if (particle.color.a > 0.05f)
                    {
                        Put(grid, particles.LocalToStage(new Vector2(particle.x, particle.y)), '*');
                    }
                }
                break;
        }
    }

    private static void DrawLabel(FLabel label, char[,] grid)
    {
        Rect rect = label.textRect;
        string[] lines = label.text.Split('\n');
        float lineHeight = rect.height / lines.Length;
        for (int i = 0; i < lines.Length; i++)
        {
            float y = rect.yMax - (i + 0.5f) * lineHeight;
            Vector2 anchor = label.LocalToStage(new Vector2(rect.x + label.anchorX * rect.width, y));
            int row = Row(grid, anchor.y);
            int start = Column(grid, anchor.x) - (int)(label.anchorX * lines[i].Length);
            for (int j = 0; j < lines[i].Length; j++)
            {
                Set(grid, row, start + j, lines[i][j]);
            }
        }
    }

    private static char LetterFor(string elementName)
    {
        foreach ((string prefix, char letter) in _letters)
        {
            if (elementName.StartsWith(prefix))
            {
                return letter;
            }
        }
        return '.';
    }

    private static void Put(char[,] grid, Vector2 stagePosition, char letter)
    {
        Set(grid, Row(grid, stagePosition.y), Column(grid, stagePosition.x), letter);
    }

    private static int Row(char[,] grid, float stageY)
    {
        return (int)MathF.Floor((Futile.screen.halfHeight - stageY) / Futile.screen.height * grid.GetLength(0));
    }

    private static int Column(char[,] grid, float stageX)
    {
        return (int)MathF.Floor((stageX + Futile.screen.halfWidth) / Futile.screen.width * grid.GetLength(1));
    }

    private static void Set(char[,] grid, int row, int column, char letter)
    {
        if (row >= 0 && row < grid.GetLength(0) && column >= 0 && column < grid.GetLength(1))
        {
            grid[row, column] = letter;
        }
    }
}
