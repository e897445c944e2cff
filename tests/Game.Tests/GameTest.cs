using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset stand-in with empty PlayerPrefs and plays the host's scenes as
/// the game joins them: the start screen binds the controls, then the scene under test loads.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		StandIn.Reset();
		StandIn.ThrowOnError = true;
		StandIn.SceneBuilder = Scenes.Build;
		Directory.CreateDirectory(folder);
	}

	public virtual void Dispose()
	{
		StandIn.Reset();
		Directory.Delete(folder, true);
	}

	/// <summary>Binds the controls through the start screen, then loads the level and runs its first frame.</summary>
	protected static void Play(string level)
	{
		StandIn.LoadLevel("GameStartScreen");
		StandIn.LoadLevel(level);
		StandIn.Frame();
	}

	protected static void Tap(string input)
	{
		StandIn.Press(input);
		StandIn.Frame();
		StandIn.Release(input);
		StandIn.Frame();
	}

	protected static void Hold(string input, float seconds)
	{
		StandIn.Press(input);
		StandIn.Run(seconds);
		StandIn.Release(input);
	}

	protected static GameObject Place(GameObject prefab, Vector3 position)
	{
		return (GameObject)UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
	}

	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	protected static string Texture(string name) { return Find<GUITexture>(name).texture.name; }

	protected static string[] Drawn() { return StandIn.DrawnTextures.Select(d => d.Key).ToArray(); }
}
