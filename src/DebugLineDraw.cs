/*
 * Draws debug outlines with Unity's Debug.DrawLine. The four corners come either from a sprite's
 * texture rect relative to its container or from a given Rect, and are joined into a closed loop
 * at z 0.
 */
using UnityEngine;

public class DebugLineDraw
{
	public DebugLineDraw()
	{
	}
	
	/// <summary>
	/// The container-relative coordinates go to DrawLine unchanged as world positions. The outline
	/// therefore lines up with the sprite only where that container's space matches world space.
	/// </summary>
	public static void drawHitBox(FSprite sprite, Color color)
	{
        Vector3 topLeft = new Vector3(0, 0, 0);
        Vector3 topRight = new Vector3(0, 0, 0);
        Vector3 bottomLeft = new Vector3(0, 0, 0);
        Vector3 bottomRight = new Vector3(0, 0, 0);

        topLeft.x = sprite.GetTextureRectRelativeToContainer().xMin;
        topLeft.y = sprite.GetTextureRectRelativeToContainer().yMin;

        topRight.x = sprite.GetTextureRectRelativeToContainer().xMax;
        topRight.y = sprite.GetTextureRectRelativeToContainer().yMin;

        bottomLeft.x = sprite.GetTextureRectRelativeToContainer().xMin;
        bottomLeft.y = sprite.GetTextureRectRelativeToContainer().yMax;

        bottomRight.x = sprite.GetTextureRectRelativeToContainer().xMax;
        bottomRight.y = sprite.GetTextureRectRelativeToContainer().yMax;

        // top
        Debug.DrawLine(topLeft, topRight, color);

        // right
        Debug.DrawLine(topRight, bottomRight, color);

        // bottom
        Debug.DrawLine(bottomRight, bottomLeft, color);

        // left
        Debug.DrawLine(bottomLeft, topLeft, color);
    }

    /// <summary>
    /// Gives the same four-line loop as drawHitBox, built straight from the rect's min and max
    /// edges. A rect with zero width or height collapses to a line.
    /// </summary>
    public static void drawRectHitBox(Rect rect, Color color)
    {
        Vector3 topLeft = new Vector3(0, 0, 0);
        Vector3 topRight = new Vector3(0, 0, 0);
        Vector3 bottomLeft = new Vector3(0, 0, 0);
        Vector3 bottomRight = new Vector3(0, 0, 0);
        topLeft.x = rect.xMin;
        topLeft.y = rect.yMin;

        topRight.x = rect.xMax;
        topRight.y = rect.yMin;

        bottomLeft.x = rect.xMin;
        bottomLeft.y = rect.yMax;

        bottomRight.x = rect.xMax;
        bottomRight.y = rect.yMax;

        // top
        Debug.DrawLine(topLeft, topRight, color);

        // right
        Debug.DrawLine(topRight, bottomRight, color);

        // bottom
        Debug.DrawLine(bottomRight, bottomLeft, color);

        // left
        Debug.DrawLine(bottomLeft, topLeft, color);
    }
}
