using UnityEngine;

/// <summary>
/// The player's ship, in the yellow that HandlePlayerReset restores. Its id tells a boss which ship
/// has already touched it (0 means none).
/// </summary>
public class Player : FSprite
{
	/// <summary>Lasers take their ids from the same count, so no laser shares a ship's id.</summary>
	internal static int lastId;

	public Player() : base("player_10x9_1")
	{
		color = new Color(1f, 0.8f, 0f);
		// CreatePlayer fades the ship in.
		alpha = 0f;
		thisId = ++lastId;
	}

	public int thisId { get; set; }

	/// <summary>Keeps the ship inside the play area, between GMain's left and right sides.</summary>
	public void Update()
	{
		float halfWidth = width / 2f;
		if (x < GMain.instance.leftSide + halfWidth)
		{
			x = GMain.instance.leftSide + halfWidth;
		}
		else if (x > GMain.instance.rightSide - halfWidth)
		{
			x = GMain.instance.rightSide - halfWidth;
		}
	}
}

/// <summary>
/// One life on the HUD: a small ship.
/// </summary>
public class LifeHud : FSprite
{
	public LifeHud() : base("player_10x9_1")
	{
		scale = 2.5f;
		color = new Color(1f, 0.8f, 0f);
	}
}
