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
			if (i % 30 == 0)
			{
				System.Threading.Thread.Sleep(1);
			}
		}
		Assert.Fail("Gave up waiting for " + what);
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
