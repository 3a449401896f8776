// The start. It plays Unity's part and no more: it loads the scene, starts the leaderboard stand-in
// unless a setting names another leaderboard, and runs the frames in real time. In a terminal it
// draws the stage as text, reads the keyboard as the controller, and writes the log to a file.
using System;
using System.IO;
using UnityEngine;

PlayerPrefs.Load(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json");

string leaderboardUrl = Environment.GetEnvironmentVariable("LEADERBOARD_URL");
if (leaderboardUrl == null)
{
	LeaderboardServer server = new LeaderboardServer(int.Parse(Environment.GetEnvironmentVariable("LEADERBOARD_PORT") ?? "8123"));
	leaderboardUrl = server.url;
}

if (!Console.IsOutputRedirected)
{
	Debug.output = new StreamWriter(Environment.GetEnvironmentVariable("LOG_FILE") ?? "player.log") { AutoFlush = true };
	FTextRenderer.isEnabled = true;
	Input.readTerminal = !Console.IsInputRedirected;
	Console.Write("\x1b[2J\x1b[?25l");
	Console.CancelKeyPress += (sender, e) => Console.Write("\x1b[?25h\x1b[2J\x1b[H");
}

Debug.Log("leaderboard: " + leaderboardUrl);
Scene.Load(leaderboardUrl);
Engine.Run(() => true);
