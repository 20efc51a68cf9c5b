using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's scene afresh, with no saved progress.
/// </summary>
public abstract class GameTest {
	protected GameTest() {
		EngineHost.Reset();
		EngineHost.Output = null;
		PlayerPrefs.DeleteAll();
		Host.Start();
	}

	protected static T Get<T>() where T : class {
		foreach(GameObject go in EngineHost.SceneObjects()) {
			T c = go.GetComponent<T>();
			if(c != null) return c;
		}
		return null;
	}

	protected static bool Active(string name) { return Host.Find(name) != null; }

	protected static bool Logged(string text) { return EngineHost.Log.Exists(line => line.Contains(text)); }

	protected static void Tap(params string[] names) {
		foreach(string name in names) Assert.True(Host.Tap(name), "cannot tap " + name);
	}

	protected static void StartLevel(string level) {
		Tap("LetsGo", "1Bike", level, "Start");
	}

	// Runs until the end layer shows, at most the given seconds.
	protected static void WaitForEnd(float seconds = 30) {
		for(float t = 0; t < seconds && !Active("End Layer"); t += 0.1f) Host.Wait(0.1f);
		Host.Wait(1);
	}

	// Starts the game again on what the last run saved.
	protected static void Restart() {
		EngineHost.Reset();
		EngineHost.Output = null;
		Host.Start();
	}

	protected static void Seed(string key, int value) {
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
}
