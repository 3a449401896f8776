using UnityEngine;

/// <summary>
/// The scene, as the Unity editor would save it: the game objects, with the values set on them.
/// The start and the tests load it the same way.
/// </summary>
public static class Scene
{
	/// <summary>The products GMain looks up: the full game, and the full game at its discount.</summary>
	public static readonly string[] Purchasables = { "galaxoid_full_game", "galaxoid_full_game_discount" };

	public static GMain Load(string leaderboardUrl)
	{
		Engine.Reset();
		new GameObject("Futile").AddComponent<Futile>();
		new GameObject("OuyaGameObject").AddComponent<OuyaGameObject>().Purchasables = Purchasables;
		new GameObject("dreamloPrefab").AddComponent<dreamloLeaderBoard>();
		GMain main = new GameObject("GMain").AddComponent<GMain>();
		main.dreamloWebserviceURL = leaderboardUrl;
		return main;
	}
}
