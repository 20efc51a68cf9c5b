/*
 * Builds the whole game scene in code: one services object, the camera and parallax background,
 * the prefabs registered under Resources paths, and then each screen wired to the next. Build
 * hands Create to EngineHost.Load. Small helpers make objects, sprites, texts and buttons, and
 * most buttons get a BoxCollider plus a tk2dButtonScript pointing at a handler that reacts by the
 * button's name. Only the main menu and the store page start active. Each section sets the
 * previous handler's screenToShow, chaining main menu, bike select, level select, instructions and
 * game.
 */
using UnityEngine;
using AVSimpleUI;

/// <summary>
/// The scene as the engine would load it: every object with its components and the references the
/// inspector would set, and the prefabs registered with Resources.
/// </summary>
public static class GameScene {
	/// <summary>
	/// The loop over this list fills SoundController.clips in the same order, so a clip's index
	/// matches its place here.
	/// </summary>
	static readonly string[] clipNames = { "click", "whistle", "coin", "health", "mine", "explosion", "finish", "lose", "bounce", "no_star" };

	public static void Build() {
		EngineHost.Load(Create);
	}

	/// <summary>
	/// Sets the local position, which equals the world position when no parent is given.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		GameObject go = new GameObject(name);
		if(parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static tk2dSprite Sprite(GameObject go, string sprite) {
		tk2dSprite s = go.AddComponent<tk2dSprite>();
		s.SetSprite(sprite);
		return s;
	}

	static tk2dTextMesh Text(string name, Transform parent, string text, float x = 0, float y = 0) {
		tk2dTextMesh t = Obj(name, parent, x, y).AddComponent<tk2dTextMesh>();
		t.text = text;
		return t;
	}

	// A tappable sprite whose taps go to the handler by the button's name.
	static GameObject Button(string name, Transform parent, AVButtonHandler handler, float x = 0, float y = 0) {
		// The sprite name is btn_ plus the lower-cased button name, so "LetsGo" uses btn_letsgo
		// and "1. Resume" uses "btn_1. resume". The collider is what makes the object tappable.
		GameObject go = Obj(name, parent, x, y);
		Sprite(go, "btn_" + name.ToLower());
		go.AddComponent<BoxCollider>();
		go.AddComponent<tk2dButtonScript>().buttonHandler = handler;
		return go;
	}

	/// <summary>
	/// The default z of -5 puts screens between the background at z 5 and the camera at z -10.
	/// </summary>
	static T Screen<T>(string name, bool active, Transform parent = null, float z = -5) where T : Component, new() {
		GameObject go = Obj(name, parent, 0, 0, z);
		go.SetActive(active);
		return go.AddComponent<T>();
	}

	static void Create() {
		// Services
		GameObject services = Obj("Services");
		GameDataCache data = services.AddComponent<GameDataCache>();
		AchievementHandler achievements = services.AddComponent<AchievementHandler>();
		// Achievements read from the same data cache that the bike and level screens use below.
		achievements.gameDataCache = data;
		LeaderboardHandler leaderboards = services.AddComponent<LeaderboardHandler>();
		AdvertHandler adverts = services.AddComponent<AdvertHandler>();

		SoundController sound = services.AddComponent<SoundController>();
		sound.effectsSource = Obj("Effects", services.transform).AddComponent<AudioSource>();
		sound.musicSource = Obj("Music", services.transform).AddComponent<AudioSource>();
		sound.clips = new AudioClip[clipNames.Length];
		// These clips carry only a name and no audio data.
		for(int i = 0; i < clipNames.Length; i++) sound.clips[i] = new AudioClip { name = clipNames[i] };
		sound.gameMusic = new AudioClip { name = "game_music" };
		sound.menuMusic = new AudioClip { name = "menu_music" };

		AVInAppUnity inApp = services.AddComponent<AVInAppUnity>();
		inApp.inAppItems = new AVInAppID[4];
		// Store items take reference names 1 to 4. The id is one higher than the index: i = 1
		// fills slot 0 with "bike_2", and i = 4 fills slot 3 with "bike_5".
		for(int i = 1; i < 5; i++) inApp.inAppItems[i - 1] = new AVInAppID { referenceName = GameDataCache.BikeReferenceNames[i], AndroidID = "bike_" + (i + 1) };

		HouseAdHandler houseAds = services.AddComponent<HouseAdHandler>();
		// At z -7 the advert sits in front of the screens at -5.
		GameObject houseAd = Obj("House Ad", null, 3, 2, -7);
		houseAd.AddComponent<MeshRenderer>();
		houseAd.AddComponent<BoxCollider>();
		houseAds.dynamicAds = houseAd.AddComponent<DynamicAds>();
		// The prefix matches the slot names slot1 and slot2 that Host.Start adds adverts under.
		houseAds.dynamicAds.adSlotPrefix = "slot";
		houseAds.dynamicAds.autoIncrementAd = true;
		houseAds.dynamicAds.autoShowAd = false;
		houseAds.dynamicAds.isFullScreen = true;
		houseAds.dynamicAds.closeButton = Obj("Close Ad", null, 0, 0, -7.5f);
		// The close button starts hidden, and at z -7.5 it lies in front of the advert.
		houseAds.dynamicAds.closeButton.SetActive(false);

		// The store page starts active at z -8, in front of both the advert and the screens. Its
		// Yes and No buttons report to it.
		CustomAppStorePage store = Screen<CustomAppStorePage>("Store Page", true, null, -8);
		Button("Yes", store.transform, store, -1);
		Button("No", store.transform, store, 1);
		services.AddComponent<BackButtonHandler>().appStorePage = store;

		// Camera and background
		GameObject cameraObj = Obj("Main Camera", null, 0, 0, -10);
		// The MainCamera tag is what Camera.main finds, which Host.Press relies on.
		cameraObj.tag = "MainCamera";
		// A half-height of 3.6 units makes the view 7.2 units tall.
		cameraObj.AddComponent<Camera>().orthographicSize = 3.6f;
		cameraObj.AddComponent<CameraFollow2D>().targetFocusOffset = new Vector2(-3, -1);

		// At z 5 the background lies behind every screen.
		BackgroundParallax parallax = Obj("Background", null, -6.4f, 0, 5).AddComponent<BackgroundParallax>();
		parallax.backSpriteToRepeat = Sprite(Obj("Back", parallax.transform), "bg_back");
		parallax.backSpriteToRepeat.scale = new Vector3(5, 7.2f, 1);
		parallax.middleSpriteToRepeat = Sprite(Obj("Middle", parallax.transform, 0, -2), "bg_middle");
		parallax.middleSpriteToRepeat.scale = new Vector3(4, 2, 1);
		parallax.frontObjectToRepeat = Obj("Front", parallax.transform, 0, -3);
		Sprite(parallax.frontObjectToRepeat, "bg_front").scale = new Vector3(3, 1, 1);

		// Prefabs
		for(int i = 0; i < 5; i++) Resources.Register("Prefabs/Bikes/Bike" + i, Bike("Bike" + i, i));
		GameObject explosion = Obj("Explosion");
		Sprite(explosion, "explosion");
		// PlayerController.BlowUpBike plays an animation on this animator.
		explosion.AddComponent<tk2dSpriteAnimator>();
		Resources.Register("Prefabs/Explosion", explosion);
		GameObject pickup = Obj("Pickup");
		Sprite(pickup, "pickup");
		// As a trigger, the pickup reports contact without physically blocking the bike.
		pickup.AddComponent<SphereCollider>().isTrigger = true;
		pickup.AddComponent<LevelObject>();
		Resources.Register("Prefabs/Pickup", pickup);
		// The same object is both registered and handed directly to each level grid below.
		GameObject levelButton = LevelButtonPrefab();
		Resources.Register("Prefabs/LevelButton", levelButton);
		GameObject upsell = Obj("IAP Bike Sprite");
		Sprite(upsell, "sel_bike1");
		// EndLevelHandler gets this object as its LevelPrefab further down.
		Resources.Register("Prefabs/IAPBikeSprite", upsell);

		// Main menu
		ScreenTransition mainMenu = Screen<ScreenTransition>("Main Menu", true);
		// The handler shares the screen's object, so its screenToHide is its own screen.
		MainMenuHandler menu = mainMenu.gameObject.AddComponent<MainMenuHandler>();
		menu.soundControl = sound;
		menu.screenToHide = mainMenu;
		Button("LetsGo", mainMenu.transform, menu, 0, 0);
		Button("MoreGames", mainMenu.transform, menu, 0, -1);
		// Sign-in sits at x 0, between achievements at -2 and leaderboards at 2 on the same row.
		menu.GooglePlayButtons = new GameObject[] { Button("Achievements", mainMenu.transform, menu, -2, -2), Button("Leaderboards", mainMenu.transform, menu, 2, -2) };
		menu.GooglePlayLoginButton = Button("SignIn", mainMenu.transform, menu, 0, -2);
		// Built by hand because its handler, MuteButton, lives on the button's own object, and
		// Button takes its handler before that object exists.
		GameObject mute = Obj("Mute", mainMenu.transform, 5, 3);
		Sprite(mute, "btn_mute");
		mute.AddComponent<BoxCollider>();
		MuteButton muteButton = mute.AddComponent<MuteButton>();
		muteButton.soundControl = sound;
		mute.AddComponent<tk2dButtonScript>().buttonHandler = muteButton;
		GameObject moreGames = Obj("More Games Icon", mainMenu.transform, -5, 3);
		Sprite(moreGames, "more_games");
		moreGames.AddComponent<BoxCollider>();
		// With no tk2dButtonScript, Host.Look lists this icon among sprites rather than buttons,
		// yet Host.Tap still reaches it through its collider.
		moreGames.AddComponent<MoreGamesButton>();

		// Bike select
		ScreenTransition bikeSelect = Screen<ScreenTransition>("Bike Select", false);
		// The main menu's target is set only here, once bike select exists.
		menu.screenToShow = bikeSelect;
		BikeSelector selector = bikeSelect.gameObject.AddComponent<BikeSelector>();
		selector.gameDataCache = data;
		selector.soundControl = sound;
		selector.screenToHide = bikeSelect;
		// The x position is (i - 3) * 2: 1Bike lands at -4, 3Bike at 0 and 5Bike at 4.
		for(int i = 1; i <= 5; i++) Button(i + "Bike", bikeSelect.transform, selector, (i - 3) * 2, 0);
		BackTo(bikeSelect, mainMenu);

		// Level select
		ScreenTransition levelSelect = Screen<ScreenTransition>("Level Select", false);
		selector.screenToShow = levelSelect;
		LevelSelectMenuHandler levelMenu = levelSelect.gameObject.AddComponent<LevelSelectMenuHandler>();
		levelMenu.soundControl = sound;
		levelMenu.screenToHide = levelSelect;
		levelMenu.scrollPage = Obj("Scroll Page", levelSelect.transform).AddComponent<AVScrollPage>();
		// Four pages sit 12 units apart on x, with first levels 1, 11, 21 and 31 (page * 10 + 1).
		for(int page = 0; page < 4; page++) {
			LevelGridCreator grid = Obj("Page" + (page + 1), levelMenu.scrollPage.transform, page * 12).AddComponent<LevelGridCreator>();
			grid.FirstLevelNumber = page * 10 + 1;
			grid.gameData = data;
			grid.MenuHandler = levelMenu;
			grid.xSpacing = 2;
			grid.levelButtonPrefab = levelButton;
		}
		BackTo(levelSelect, bikeSelect);

		// Instructions
		InstructionsTransition instructions = Screen<InstructionsTransition>("Instructions", false);
		// InstructionsTransition keeps the level it is shown with, so its Start button knows what
		// to launch.
		levelMenu.screenToShow = instructions;
		Text("Help", instructions.transform, "Hold GO to ride, STOP to brake. Lean in the air with them.");
		// Built by hand like the mute button, because LevelLauncher is its own button handler.
		LevelLauncher launcher = Obj("Start", instructions.transform, 0, -2).AddComponent<LevelLauncher>();
		Sprite(launcher.gameObject, "btn_start");
		launcher.gameObject.AddComponent<BoxCollider>();
		launcher.gameObject.AddComponent<tk2dButtonScript>().buttonHandler = launcher;
		launcher.soundControl = sound;
		launcher.screenToHide = instructions;
		BackTo(instructions, levelSelect);

		// Game: the screen follows the camera; the bike and the level live in the world.
		GameTransition game = Screen<GameTransition>("Game", false, cameraObj.transform, 5);
		// The game screen is a child of the camera at local z 5, so it ends up at world z -5 like
		// the other screens and moves with the camera.
		launcher.screenToShow = game;
		GameObject world = Obj("World");
		// The world stays inactive until GameTransition shows the game screen.
		world.SetActive(false);
		game.world = world.transform;
		LevelControl control = game.gameObject.AddComponent<LevelControl>();
		game.levelControl = control;
		control.soundControl = sound;
		control.houseAdHandler = houseAds;
		control.bannerHandler = adverts;

		HudHandler hud = Obj("HUD", game.transform).AddComponent<HudHandler>();
		control.hud = hud;
		hud.levelControl = control;
		hud.levelText = Text("Level", hud.transform, "", -5, 3.2f);
		hud.scoreText = Text("Score", hud.transform, "", -2, 3.2f);
		hud.healthText = Text("Health", hud.transform, "", 0, 3.2f);
		hud.livesText = Text("Lives", hud.transform, "", 2, 3.2f);
		hud.timeText = Text("Time", hud.transform, "", 4, 3.2f);
		Button("Pause", hud.transform, hud, 6, 3.2f);
		StuntHandler stunts = Obj("Stunts", game.transform).AddComponent<StuntHandler>();
		hud.stuntHandler = stunts;
		stunts.hud = hud;
		stunts.achievements = achievements;

		BikeInputHandler input = Obj("Input", hud.transform, 0, -2.6f).AddComponent<BikeInputHandler>();
		// A 12.8 by 2 strip across the bottom of the HUD catches touches for the input handler.
		input.gameObject.AddComponent<BoxCollider>().size = new Vector3(12.8f, 2, 0.1f);
		input.hud = hud;
		// Go sits at x 5 and Stop at -5. At z -0.5 each is nearer the camera than the strip behind
		// it.
		input.goButton = Sprite(Obj("Go", input.transform, 5, 0, -0.5f), "btn_go");
		input.goButton.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.1f);
		input.stopButton = Sprite(Obj("Stop", input.transform, -5, 0, -0.5f), "btn_stop");
		input.stopButton.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 0.1f);

		// The first bike is built from index 0 and placed in the world. The level control and the
		// HUD both point at its PlayerController.
		GameObject firstBike = Bike("Player", 0);
		firstBike.transform.parent = world.transform;
		control.player = firstBike.GetComponent<PlayerController>();
		hud.player = control.player;

		// Pause layer
		PauseHandler pause = Screen<PauseHandler>("Pause Layer", false);
		// The pause layer is told which objects to show or hide: level select, the HUD and the
		// game transition.
		control.pauseLayer = pause;
		pause.levelControl = control;
		pause.gameTransition = game;
		pause.soundControl = sound;
		pause.levelSelect = levelSelect.gameObject;
		pause.hud = hud.gameObject;
		pause.bannerHandler = adverts;
		// The numbered names keep their spaces, so the command is "tap 1. Resume".
		Button("1. Resume", pause.transform, pause, 0, 1);
		Button("2. Restart", pause.transform, pause, 0, 0);
		Button("3. Levels", pause.transform, pause, 0, -1);

		// Bike picker between levels
		ScreenTransition picker = Screen<ScreenTransition>("Bike Picker", false);
		// The picker's handler shares its screen's object and holds that screen as endBikeObject.
		EndBikeSelect endBikes = picker.gameObject.AddComponent<EndBikeSelect>();
		endBikes.gameDataCache = data;
		endBikes.soundControl = sound;
		endBikes.bannerHandler = adverts;
		endBikes.gameTransition = game;
		endBikes.endBikeObject = picker;
		endBikes.bikeTransforms = new Transform[5];
		// These buttons share names with bike select's, and Host.Tap takes the first active match.
		for(int i = 1; i <= 5; i++) endBikes.bikeTransforms[i - 1] = Button(i + "Bike", picker.transform, endBikes, (i - 3) * 2, 0).transform;
		Button("NextButton", picker.transform, endBikes, 5, -2);
		// At z 0.1 the glow lies just behind the bike buttons.
		endBikes.glowObj = Obj("Glow", picker.transform, 0, 0, 0.1f).transform;

		// End layer
		EndLevelHandler end = Screen<EndLevelHandler>("End Layer", false);
		// The end layer gets the level control, and the level control gets it back as EndLayer.
		control.EndLayer = end;
		end.soundControl = sound;
		end.achievements = achievements;
		end.leaderboardHandler = leaderboards;
		end.bannerHandler = adverts;
		end.gameDataCache = data;
		end.levelControl = control;
		end.levelSelect = levelSelect;
		end.gameTransition = game;
		end.endBikeSelect = endBikes;
		end.LevelPrefab = upsell;
		end.titleText = Text("Title", end.transform, "", 0, 2.5f);
		end.scoreText = Text("Score", end.transform, "", 0, 1.5f);
		end.timeText = Text("Time", end.transform, "", 0, 1);
		end.starSprites = new tk2dSprite[3];
		for(int i = 0; i < 3; i++) {
			// The three stars sit at x -1, 0 and 1 and start unobtained.
			end.starSprites[i] = Sprite(Obj("Star" + (i + 1), end.transform, i - 1, 0), "star_unobtained");
			end.starSprites[i].gameObject.AddComponent<TweenScale>();
		}
		end.CompleteLayer = Obj("Complete Layer", end.transform);
		end.FailedLayer = Obj("Failed Layer", end.transform);
		Button("1. Restart", end.transform, end, -3, -2);
		Button("2. Levels", end.transform, end, -1, -2);
		// As a child of the Complete Layer, the next button is active only while that layer is.
		end.nextLevelButton = Button("3. Next", end.CompleteLayer.transform, end, 1, -2);
		end.GooglePlayButtons = new GameObject[] { Button("4. Achievements", end.transform, end, -2, -3), Button("5. Leaderboards", end.transform, end, 0, -3) };
		end.GooglePlayLoginButtons = new GameObject[] { Button("6. SignIn", end.transform, end, 2, -3) };
	}

	/// <summary>
	/// Places a back button at the top left (-5, 3) of a screen. Tapping it hides from and shows
	/// to.
	/// </summary>
	static void BackTo(ScreenTransition from, ScreenTransition to) {
		GameObject go = Obj("BackButton", from.transform, -5, 3);
		Sprite(go, "btn_back");
		go.AddComponent<BoxCollider>();
		BackButton back = go.AddComponent<BackButton>();
		back.screenToHide = from;
		back.screenToShow = to;
		go.AddComponent<tk2dButtonScript>().buttonHandler = back;
	}

	static GameObject LevelButtonPrefab() {
		GameObject go = Obj("LevelButton");
		Sprite(go, "level_button");
		go.AddComponent<BoxCollider>();
		go.AddComponent<tk2dButtonScript>();
		LevelButton button = go.AddComponent<LevelButton>();
		// LevelButton.SetLevel later renames the object to its level number and fills this text.
		button.numberText = Text("Number", go.transform, "");
		button.timeText = Text("Best Time", go.transform, "", 0, -0.4f);
		button.starSprites = new tk2dSprite[3];
		// The stars sit at x -0.3, 0 and 0.3, above the number.
		for(int i = 0; i < 3; i++) button.starSprites[i] = Sprite(Obj("Star" + (i + 1), go.transform, (i - 1) * 0.3f, 0.4f), "star_unobtained");
		// UpdateLevelState hides the lock and enables the collider once the level is unlocked.
		button.lockObject = Obj("Lock", go.transform);
		Sprite(button.lockObject, "lock");
		return go;
	}

	// A bike: the root drives it; the body carries the wheels, the chassis, the rider's head and the pickup trigger.
	static GameObject Bike(string name, int index) {
		GameObject root = Obj(name);
		PlayerController player = root.AddComponent<PlayerController>();
		player.engineSound = root.AddComponent<AudioSource>();
		player.engineSound.clip = new AudioClip { name = "engine" };
		player.engineSound.loop = true;
		// The index raises both values by one per bike: index 0 gets 4 and 8, and index 4 gets 8
		// and 12.
		player.acceleration = 4 + index;
		player.maxSpeed = 8 + index;

		GameObject body = Obj("Body", root.transform);
		Sprite(body, "bike" + (index + 1));
		player.body = body.AddComponent<Rigidbody>();
		player.body.mass = 10;
		body.AddComponent<BoxCollider>().size = new Vector3(1, 0.3f, 0.5f);
		// The wheels hang at x ±0.6 and y -0.4. PlayerController treats a wheel whose
		// CollisionCount is above zero as touching.
		player.backWheel = Wheel("Back Wheel", body.transform, -0.6f);
		player.frontWheel = Wheel("Front Wheel", body.transform, 0.6f);

		// The head is a trigger 0.45 above the body, and its CollisionCount becomes
		// playerCollisionCount.
		GameObject head = Obj("Head", body.transform, 0, 0.45f);
		SphereCollider headCollider = head.AddComponent<SphereCollider>();
		headCollider.radius = 0.25f;
		headCollider.isTrigger = true;
		player.playerCollisionCount = head.AddComponent<CollisionCount>();

		GameObject pickupCollider = Obj("Pickup Collider", body.transform);
		// The tag marks this 0.6-radius trigger as the one that collects pickups.
		pickupCollider.tag = "PickupCollider";
		SphereCollider pickupTrigger = pickupCollider.AddComponent<SphereCollider>();
		pickupTrigger.radius = 0.6f;
		pickupTrigger.isTrigger = true;
		return root;
	}

	static CollisionCount Wheel(string name, Transform body, float x) {
		GameObject wheel = Obj(name, body, x, -0.4f);
		wheel.AddComponent<SphereCollider>().radius = 0.3f;
		return wheel.AddComponent<CollisionCount>();
	}
}
