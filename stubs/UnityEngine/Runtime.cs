// Stand-in for Unity's runtime services: time, input, screen, camera, application, logging, player prefs, resources and WWW.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		internal static int frameCount;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum KeyCode { Escape }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	public static class Input
	{
		static Touch[] touches = new Touch[0];
		static List<KeyCode> keysDown = new List<KeyCode>();

		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		// Host entries: the fingers now on the screen, and a key pressed for the next frame.
		public static void SetTouches(params Touch[] now) { touches = now; }
		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		internal static void EndFrame() { keysDown.Clear(); }
		internal static void Reset() { touches = new Touch[0]; keysDown.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, where Unity reports the real window or device size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get
			{
				foreach (Component c in EngineHost.components)
				{
					Camera cam = c as Camera;
					if (cam && cam.enabled && cam.gameObject.tag == "MainCamera" && !cam.gameObject.isAsset && cam.gameObject.activeInHierarchy) return cam;
				}
				return null;
			}
		}

		float UnitsPerPixel { get { return orthographicSize / (Screen.height / 2f); } }

		/// <summary>
		/// Only an orthographic camera facing +z is modelled here: its rotation and any perspective
		/// are ignored, unlike Unity.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 point)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (point.x - Screen.width / 2f) * UnitsPerPixel, p.y + (point.y - Screen.height / 2f) * UnitsPerPixel, p.z), new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 point)
		{
			Vector3 p = transform.position;
			return new Vector3((point.x - p.x) / UnitsPerPixel + Screen.width / 2f, (point.y - p.y) / UnitsPerPixel + Screen.height / 2f, point.z - p.z);
		}
	}

	public static class Application
	{
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static int targetFrameRate { get; set; }

		public static void Quit()
		{
			foreach (MonoBehaviour b in EngineHost.LiveBehaviours()) EngineHost.Send(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			EngineHost.quitRequested = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		public static void LogError(object message) { EngineHost.Print("ERROR: " + message); }
	}

	public static class Handheld
	{
		public static void Vibrate() { Debug.Log("[vibrate]"); }
	}

	public static class PlayerPrefs
	{
		// Kept in a small text file in the working folder, one "key<TAB>value" a line.
		public static string path = "playerprefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path))
						{
							string[] parts = line.Split('\t');
							if (parts.Length == 2) values[parts[0]] = parts[1];
						}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			// Values are kept as text whatever their type, so GetInt on a key written by SetFloat
			// parses its text and may throw, where Unity returns the default.
			return Values.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			string v;
			return Values.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(path, lines);
		}

		public static void DeleteAll() { values = new Dictionary<string, string>(); Save(); }
		internal static void Reset() { values = null; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// Host entry: a prefab or other asset under its path. A registered object takes no part in the frame loop.
		public static void Register(string path, Object asset)
		{
			if (asset is GameObject) EngineHost.MarkAsset((GameObject)asset);
			assets[path] = asset;
		}

		public static Object Load(string path)
		{
			Object asset;
			if (assets.TryGetValue(path, out asset)) return asset;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
			if (!Directory.Exists(folder)) return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			return null;
		}

		public static Object Load(string path, Type type)
		{
			Object asset = Load(path);
			return asset != null && type.IsInstanceOfType(asset) ? asset : null;
		}

		internal static void Reset() { assets.Clear(); }
	}

	// Loads in the background, as in Unity: bytes stay empty until isDone.
	public class WWW
	{
		readonly System.Threading.Tasks.Task<byte[]> download;

		public WWW(string url)
		{
			string file = url.StartsWith("file://") ? url.Substring(7) : url;
			while (file.StartsWith("//")) file = file.Substring(1);
			download = System.Threading.Tasks.Task.Run(() => File.ReadAllBytes(file));
		}

		public bool isDone { get { return download.IsCompleted; } }
		public byte[] bytes { get { return download.IsCompletedSuccessfully ? download.Result : new byte[0]; } }
	}
}
