/*
 * Drives the engine from typed commands. Start builds the scene and steps frames. Run splits a
 * line into a verb and its argument, then turns it into a tap, a touch, a key press, a message-box
 * answer, a timed wait or a printed summary of the active scene. Each action steps at least one
 * frame so its effect lands before the next command. Run returns false on quit or once the engine
 * requests a quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using AVSimpleUI;

/// <summary>
/// The host's part of the engine: runs frames and turns typed commands into taps, touches, keys
/// and message-box answers.
/// </summary>
public static class Host {
	/// <summary>
	/// At 60 frames a second each step is about 0.0167 seconds.
	/// </summary>
	public const float FrameTime = 1f / 60f;

	public static void Start() {
		GameScene.Build();
		EngineHost.Step(FrameTime);
		// The house-ad server's adverts arrive once the game is running.
		AVHouseAdManager.Manager.AddAdvert("slot1", new AVHouseAd { image = new Texture2D(200, 100), adURL = "market://details?id=com.example.othergame1" });
		AVHouseAdManager.Manager.AddAdvert("slot2", new AVHouseAd { image = new Texture2D(300, 150), adURL = "market://details?id=com.example.othergame2" });
		EngineHost.Step(FrameTime);
	}

	public static void Wait(float seconds) {
		// The time is rounded to whole frames: 0.5 seconds runs 30 steps and 0.005 rounds to 0
		// steps. The loop stops early on a quit request.
		for(int i = 0; i < Math.Round(seconds / FrameTime) && !EngineHost.QuitRequested; i++) EngineHost.Step(FrameTime);
	}

	public static GameObject Find(string name) {
		// Returns the first active match in scene order and skips inactive objects of the same
		// name.
		foreach(GameObject go in EngineHost.SceneObjects())
			if(go.name == name && go.activeInHierarchy) return go;
		return null;
	}

	// The active object so named, with an enabled collider, is pressed and released.
	public static bool Tap(string name) {
		foreach(GameObject go in EngineHost.SceneObjects()) {
			// Skips locked level buttons and any other object whose collider is missing or
			// disabled.
			if(go.name != name || !go.activeInHierarchy || go.collider == null || !go.collider.enabled) continue;
			// Down and up come in one call, and the frame after lets handlers react.
			go.SendMessage("OnMouseDown");
			go.SendMessage("OnMouseUp");
			EngineHost.Step(FrameTime);
			return true;
		}
		return false;
	}

	// A finger on the go or stop button, where the camera shows it.
	public static bool Press(string button) {
		GameObject go = Find(button == "go" ? "Go" : "Stop");
		if(go == null) return false;
		// Touches are in screen pixels, so the button's world position goes through the main
		// camera.
		Vector3 screen = Camera.main.WorldToScreenPoint(go.transform.position);
		Input.SetTouches(new Touch { fingerId = 1, position = new Vector2(screen.x, screen.y) });
		EngineHost.Step(FrameTime);
		return true;
	}

	public static void Release() {
		// Passing no touches lifts every finger.
		Input.SetTouches();
		EngineHost.Step(FrameTime);
	}

	public static string Look() {
		List<string> screens = new List<string>(), texts = new List<string>(), sprites = new List<string>(), buttons = new List<string>();
		foreach(GameObject go in EngineHost.SceneObjects()) {
			if(!go.activeInHierarchy) continue;
			// A screen is any active object carrying one of these four components.
			if(go.GetComponent<ScreenTransition>() != null || go.GetComponent<PauseHandler>() != null || go.GetComponent<EndLevelHandler>() != null || go.GetComponent<CustomAppStorePage>() != null) screens.Add(go.name);
			tk2dTextMesh text = go.GetComponent<tk2dTextMesh>();
			if(text != null && text.text != "") texts.Add(go.name + "=\"" + text.text + "\"");
			tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
			// Button sprites are left out, and a repeated name:sprite pair appears only once.
			if(sprite != null && go.GetComponent<tk2dButtonScript>() == null && !sprites.Contains(go.name + ":" + sprite.spriteName)) sprites.Add(go.name + ":" + sprite.spriteName);
			if(go.collider != null && go.collider.enabled && (go.GetComponent<tk2dButtonScript>() != null || go.GetComponent<DynamicAds>() != null)) buttons.Add(go.name);
		}
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("screens: " + string.Join(", ", screens));
		sb.AppendLine("buttons: " + string.Join(", ", buttons));
		sb.AppendLine("texts: " + string.Join(", ", texts));
		sb.AppendLine("sprites: " + string.Join(", ", sprites));
		sb.Append("message box: " + (AVMsgBox.OpenBox ?? "none"));
		return sb.ToString();
	}

	// Runs one typed command; false once the game should stop.
	public static bool Run(string line) {
		// The line splits into at most two parts, so "tap 1. Resume" keeps its argument whole.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1] : "";
		bool ok = true;
		switch(words[0]) {
		case "tap": ok = Tap(arg); break;
		case "press": ok = (arg == "go" || arg == "stop") && Press(arg); break;
		case "release": Release(); break;
		case "key":
			ok = arg == "escape";
			if(ok) { Input.PressKey(KeyCode.Escape); EngineHost.Step(FrameTime); }
			break;
		case "answer":
			AVMsgBoxResponse response;
			// The argument is upper-cased before it is parsed as an AVMsgBoxResponse.
			ok = Enum.TryParse(arg.ToUpperInvariant(), out response) && AVMsgBox.Answer(response);
			if(ok) EngineHost.Step(FrameTime);
			break;
		case "wait":
			float seconds;
			ok = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
			if(ok) Wait(seconds);
			break;
		case "look": Console.WriteLine(Look()); break;
		case "quit": return false;
		default: ok = false; break;
		}
		if(!ok) Console.WriteLine("cannot: " + line.Trim());
		// A failed command still continues, and only quit or a game quit ends the loop.
		return !EngineHost.QuitRequested;
	}
}
