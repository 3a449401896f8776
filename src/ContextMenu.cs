using UnityEngine;

/// <summary>
/// A window laid over a page. CleanUp takes its parts away before it is removed.
/// </summary>
public class ContextMenu : FContainer
{
	public void CleanUp()
	{
		RemoveAllChildren();
	}

	protected void AddBox(float width, float height)
	{
		AddChild(CyroToHelpers.CreateStrokedRect(0f, 0f, "center", "center", width, height, Color.black, 0.9f, 2f, GMain.instance.gray, 1f));
	}
}

/// <summary>
/// A box with a message whose top sits at labelY, and an OK button at buttonY below the centre.
/// Releasing the button hands it to InGamePage.HandleContextMenuButtonRelease, which closes the
/// oldest menu and moves the guide on.
/// </summary>
public class ContextMenuWithButton : ContextMenu
{
	public ContextMenuWithButton(string text, float width, float height, float labelY, float buttonY)
	{
		AddBox(width, height);
		FLabel label = new FLabel(GMain.instance.font3, text);
		label.anchorY = 1f;
		label.y = labelY;
		AddChild(label);
		FButton button = new FButton("menu_back_transparent");
		button.sprite.scale = 0.5f;
		button.sprite.color = GMain.instance.gray;
		button.AddLabel(GMain.instance.font1, "OK", GMain.instance.yellow);
		button.y = -buttonY;
		button.SignalRelease += InGamePage.HandleContextMenuButtonRelease;
		AddChild(button);
	}
}

/// <summary>
/// The guide's window: how to play with the controller, and that A closes it. InGamePage closes it on
/// A and starts the run.
/// </summary>
public class TutorialWindow : ContextMenu
{
	public TutorialWindow()
	{
		AddBox(520f, 250f);
		string[] lines = { "left stick - move the ship", "O - fire", "L1 - arm the laser after a laser bonus", string.Empty, "A - close the guide and play" };
		FLabel title = new FLabel(GMain.instance.font1, "GUIDE");
		title.y = 95f;
		title.color = GMain.instance.green;
		AddChild(title);
		for (int i = 0; i < lines.Length; i++)
		{
			FLabel line = new FLabel(GMain.instance.font3, lines[i]);
			line.y = 50f - i * 30f;
			line.scale = 0.9f;
			AddChild(line);
		}
	}
}
