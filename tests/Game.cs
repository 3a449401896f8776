using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scene loaded as the start loads it, with a leaderboard stand-in on a free loopback port and a
/// temporary PlayerPrefs file. Every step fails the test if the engine recorded an exception.
/// </summary>
public sealed class Game : IDisposable
{
	public readonly LeaderboardServer board = new LeaderboardServer();
	public readonly StringWriter log = new StringWriter();
	private readonly string _prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

	public Game(params string[] receipts)
	{
		// The leaderboard's answers come on pool threads, which must not wait behind the test's.
		System.Threading.ThreadPool.SetMinThreads(8, 8);
		PlayerPrefs.Load(_prefs);
		Debug.output = log;
		InGamePage._enemyWeapons.Clear();
		foreach (string receipt in receipts)
		{
			OuyaSDK.AddTestReceipt(receipt);
		}
	}

	public GMain main { get; private set; }

	public Game Load()
	{
		main = Scene.Load(board.url);
		Step(1);
		return this;
	}

	public void Dispose()
	{
		OuyaSDK.ClearTestReceipts();
		board.Dispose();
		File.Delete(_prefs);
	}

	public void Step(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Step();
			Assert.Empty(Engine.Errors);
		}
	}

	public void Seconds(float seconds)
	{
		Step((int)(seconds * 60f));
	}

	/// <summary>Steps until the condition holds; fails after the seconds given.</summary>
	public void Until(Func<bool> condition, float seconds, string what)
	{
		for (int i = 0; i < seconds * 60f; i++)
		{
			if (condition())
			{
				return;
			}
			Step(1);
			// Leaves time for the leaderboard's answers, which come in real time.
			if (i % 2 == 0)
			{
				System.Threading.Thread.Sleep(1);
			}
		}
		Assert.Fail("Gave up waiting for " + what);
	}

	/// <summary>Adds a score to the leaderboard stand-in, as curl would.</summary>
	public void AddScore(string name, int score)
	{
		WWW www = new WWW(board.url + "code/add/" + name + "/" + score);
		Assert.True(System.Threading.SpinWait.SpinUntil(() => www.isDone, 5000));
	}

	public void Tap(KeyCode key)
	{
		Input.Tap(key);
		Step(2);
	}

	/// <summary>Pushes the stick for a few frames, then lets it return to 0.</summary>
	public void Stick(string axis, float value)
	{
		Input.Push(axis, value, 3);
		Step(4);
	}

	public GPage page
	{
		get { return Get<GPage>(main, "_currentPage"); }
	}

	public InGamePage run
	{
		get { return (InGamePage)page; }
	}

	public IEnumerable<T> OnStage<T>(FNode node = null) where T : FNode
	{
		node ??= Futile.stage;
		if (node is T found)
		{
			yield return found;
		}
		if (node is FContainer container)
		{
			foreach (T child in container.children.SelectMany(c => OnStage<T>(c)))
			{
				yield return child;
			}
		}
	}

	public bool Shows(string text)
	{
		return OnStage<FLabel>().Any(label => label.text.Contains(text) && Visible(label));
	}

	public static bool Visible(FNode node)
	{
		for (; node != null; node = node.container)
		{
			if (node.alpha <= 0.01f || node.scale == 0f)
			{
				return false;
			}
		}
		return true;
	}

	public static T Get<T>(object target, string name)
	{
		return (T)Member(target.GetType(), name).GetValue(target);
	}

	public static object Call(object target, string name, params object[] arguments)
	{
		return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, arguments);
	}

	private static FieldInfo Member(Type type, string name)
	{
		for (; type != null; type = type.BaseType)
		{
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
			if (field != null)
			{
				return field;
			}
		}
		throw new MissingFieldException(name);
	}
}

public static class GameExtensions
{
	public static void ToTitle(this Game game)
	{
		game.Until(() => game.page is TitlePage && Game.Get<FContainer>(game.page, "_hudHolder").scale == 1f, 10f, "the title page");
	}

	/// <summary>From the title, O on start, then waits until the formation has dropped in.</summary>
	public static InGamePage StartRun(this Game game)
	{
		game.ToTitle();
		game.Tap(KeyCode.JoystickButton0);
		game.Until(() => game.page is InGamePage, 4f, "the run");
		game.Until(() => Game.Get<bool>(game.run, "_ready") && game.Enemies().Count > 0 && game.Enemies().TrueForAll(e => e.active), 12f, "the formation");
		return game.run;
	}

	public static List<GSpriteEnemyGameObject> Enemies(this Game game)
	{
		return Game.Get<List<GSpriteEnemyGameObject>>(game.run, "_enemies");
	}

	/// <summary>Takes the formation away but for the number of enemies given, as if the rest were shot down.</summary>
	public static void ClearEnemies(this Game game, int keep)
	{
		List<GSpriteEnemyGameObject> enemies = game.Enemies();
		while (enemies.Count > keep)
		{
			enemies[^1].RemoveFromContainer();
			enemies[^1].CleanUp();
			enemies.RemoveAt(enemies.Count - 1);
		}
	}

	/// <summary>Shoots the last enemy left: a shot of the ship's put where the enemy is.</summary>
	public static void ClearLevel(this Game game)
	{
		game.ClearEnemies(1);
		game.Shoot(game.Enemies()[0]);
	}

	public static void Shoot(this Game game, FNode target)
	{
		Bullet bullet = new Bullet();
		bullet.SetPosition(target.GetPosition());
		game.run.AddChild(bullet);
		Game.Get<List<GSpriteWeaponGameObject>>(game.run, "_weapons").Add(bullet);
		game.Step(1);
	}

	/// <summary>An enemy shot put where the ship is.</summary>
	public static void HitShip(this Game game)
	{
		EnemyBulletOne shot = new EnemyBulletOne(Color.red);
		shot.SetPosition(game.Ship().GetPosition());
		InGamePage._enemyWeapons.Add(shot);
		Futile.stage.AddChild(shot);
		game.Step(1);
	}

	/// <summary>A touch at a stage position (origin at the centre) for one frame.</summary>
	public static void Touch(this Game game, float stageX, float stageY, TouchPhase phase)
	{
		Input.SetTouches(new Touch { position = new Vector2(stageX + 640f, stageY + 360f), phase = phase });
		game.Step(1);
	}

	/// <summary>Touches the middle of the button and lets go.</summary>
	public static void Press(this Game game, FButton button)
	{
		Vector2 at = button.LocalToStage(Vector2.zero);
		game.Touch(at.x, at.y, TouchPhase.Began);
		game.Touch(at.x, at.y, TouchPhase.Ended);
	}

	public static int Lives(this Game game)
	{
		return Game.Get<List<LifeHud>>(game.run, "_lifeHud").Count;
	}

	public static Player Ship(this Game game)
	{
		return game.run._player[0];
	}

	/// <summary>Steers the ship with the stick, a frame at a time, towards the x the function gives.</summary>
	public static void SteerTo(this Game game, Func<float> x)
	{
		float distance = x() - game.Ship().x;
		if (Math.Abs(distance) > 4f)
		{
			Input.Push("Horizontal", Math.Sign(distance), 1);
		}
		game.Step(1);
	}
}
