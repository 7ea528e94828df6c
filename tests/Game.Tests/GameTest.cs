using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine (no objects, time at zero) and its own save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath;

	protected GameTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		EngineHost.Reset();
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(DataPath, true);
	}

	/// <summary>Starts the game as the host does: ApplicationManager on a GameObject, then frames.</summary>
	protected static void Boot()
	{
		Screen.SetResolution(1280, 720, true);
		new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
		EngineHost.Run(1f);
	}

	/// <summary>Taps the EZGUI control of that name, as the host's `tap`, and runs the frames after.</summary>
	protected static void Tap(string control)
	{
		Assert.True(UIManager.Tap(control), "no control to tap: " + control);
		EngineHost.Run(0.2f);
	}

	protected static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}
}
