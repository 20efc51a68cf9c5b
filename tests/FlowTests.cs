/*
 * Drives the menus with Tap, which fails the test when a named object cannot be tapped, then
 * checks which screens are active by looking them up by name. Each test starts from the fresh
 * scene and empty progress that GameTest's constructor sets up. Tests that need saved progress
 * write it with Seed or PlayerPrefs and then call Restart, so the game reads it on start-up.
 * Purchases and message boxes are settled through AVInAppUnity.SetPaysForTest and AVMsgBox.Answer,
 * while Time.timeScale and the log show pausing and sound.
 */
using System.Linq;
using UnityEngine;
using AVSimpleUI;
using Xunit;

/// <summary>
/// The screens and their buttons, as a player goes through them.
/// </summary>
public class FlowTests : GameTest {
	[Fact]
	public void StartUpLoadsProgressShowsTheBannerAndHidesTheStorePage() {
		Seed("0x111", 1);
		// Seed has already saved the value to the prefs file, and Restart starts the scene again
		// so that start-up reads it; after that, level 2 counts as unlocked.
		Restart();
		Assert.True(GameDataCache.Instance.GetLevelUnlocked(2));
		Assert.True(AVAdMobManager.Instance.IsAdvertShowing());
		Assert.False(Active("Store Page"));
		Assert.True(Active("Main Menu") && Active("SignIn") && !Active("Achievements"));
	}

	[Fact]
	public void MainMenuButtonsSignInOpenTheStoreAndGoToBikeSelect() {
		Tap("SignIn");
		Assert.True(Active("Achievements") && Active("Leaderboards") && !Active("SignIn"));
		Tap("Achievements", "Leaderboards");
		Assert.True(Logged("[google play] achievements shown") && Logged("[google play] leaderboards shown"));
		Tap("MoreGames");
		Assert.True(Active("Store Page"));
		Assert.Equal(0, Time.timeScale);
		// No closes the store page and the icon opens it again, so the page can be reopened from
		// the main menu while time stays stopped.
		Tap("No", "More Games Icon");
		Assert.True(Active("Store Page"));
		Tap("No", "LetsGo");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Active("Bike Select") && !Active("Main Menu"));
	}

	[Fact]
	public void LockedBikeAsksAndTheUnpaidPurchaseGivesTheSelectionBack() {
		Tap("LetsGo", "3Bike");
		Assert.StartsWith("Bike Locked", AVMsgBox.OpenBox);
		// While the locked-bike box is open, this tap is accepted but leaves Bike Select showing,
		// whereas the same tap after the box closes goes on to Level Select.
		Tap("1Bike");
		Assert.True(Active("Bike Select"));
		// YES tries the purchase; without SetPaysForTest(true) the store answers that it was not
		// completed, and the bike stays locked.
		AVMsgBox.Answer(AVMsgBoxResponse.YES);
		Assert.Contains("not completed", AVMsgBox.OpenBox);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		Assert.False(GameDataCache.Instance.IsBikeUnlocked(2));
		Tap("1Bike");
		Assert.True(Active("Level Select"));
		Assert.Equal(eBikeTypes.eBikeArmyAtv, GameDataCache.activeBike);
	}

	[Fact]
	public void PaidPurchaseUnlocksTheBikeOfThatItem() {
		AVInAppUnity.SetPaysForTest(true);
		Tap("LetsGo", "3Bike");
		AVMsgBox.Answer(AVMsgBoxResponse.YES);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		// The 3Bike item unlocks bike index 2, not 3, and the 3Bike button then selects
		// eBikeQuadBlue.
		Assert.True(GameDataCache.Instance.IsBikeUnlocked(2));
		Assert.False(GameDataCache.Instance.IsBikeUnlocked(3));
		Tap("3Bike");
		Assert.Equal(eBikeTypes.eBikeQuadBlue, GameDataCache.activeBike);
	}

	[Fact]
	public void LevelGridShowsSavedProgressAndOnlyAStillTapOnAnOpenLevelStartsIt() {
		Seed("0x000", 2);
		// SetFloat only changes the cached value; the Save inside the next Seed writes it to the
		// file together with the other keys.
		PlayerPrefs.SetFloat("0x0220", 12.5f);
		Seed("0x111", 1);
		Restart();
		Tap("LetsGo", "1Bike");
		LevelButton first = Host.Find("1").GetComponent<LevelButton>();
		Assert.Equal(new[] { "star_obtained", "star_obtained", "star_unobtained" }, System.Array.ConvertAll(first.starSprites, s => s.spriteName));
		Assert.Equal("12.50", first.timeText.text);
		Assert.False(first.lockObject.activeSelf);
		Assert.True(Host.Find("3").GetComponent<LevelButton>().lockObject.activeSelf);
		// A locked level refuses the tap, so Host.Tap returns false here instead of the Tap helper
		// failing the test.
		Assert.False(Host.Tap("3"));

		LevelSelectMenuHandler menu = Get<LevelSelectMenuHandler>();
		menu.MouseDown("2");
		// Moving the scroll page by one unit between press and release makes this a drag, so the
		// release opens no level.
		menu.scrollPage.transform.position += new Vector3(1, 0, 0);
		menu.MouseUp("2");
		Assert.True(Active("Level Select"));
		Tap("2");
		Assert.True(Active("Instructions"));
		Assert.Equal("2", Get<InstructionsTransition>().levelToLoad);
	}

	[Fact]
	public void PauseResumesRestartsOrLeavesForLevelSelect() {
		Seed("0x1139", 1);
		Restart();
		Tap("LetsGo", "1Bike");
		// The object count on the level grid is kept so the end of the test can show that leaving
		// the level removes everything the level built.
		int before = EngineHost.SceneObjects().Count();
		Tap("40", "Start");
		Assert.True(Active("Level 40") && Active("flag1.png"));
		Host.Wait(1);
		Tap("Pause");
		Assert.True(Active("Pause Layer") && !Active("HUD"));
		Assert.Equal(0, Time.timeScale);
		Tap("1. Resume");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Active("HUD"));

		Tap("Pause", "2. Restart");
		// Restart from the pause layer sets the level clock back to nearly zero and brings the HUD
		// back.
		Assert.True(Get<HudHandler>().GetLevelTime() < 0.1f);
		Assert.True(Active("HUD") && !Active("Pause Layer"));

		Tap("Pause", "3. Levels");
		Assert.True(Active("Level Select") && !Active("Game") && !Active("Level 40"));
		Assert.Equal(before, EngineHost.SceneObjects().Count());
		// The two positions are compared as text, so only the digits that ToString prints have to
		// match.
		Assert.Equal(new Vector3(0, 0, -10).ToString(), Camera.main.transform.position.ToString());
	}

	[Fact]
	public void BackKeyOpensAndClosesTheStorePageAndItsYesQuits() {
		Host.Run("key escape");
		Assert.True(Active("Store Page"));
		Assert.False(AVAdMobManager.Instance.IsAdvertShowing());
		Host.Run("key escape");
		Assert.False(Active("Store Page"));
		Assert.True(AVAdMobManager.Instance.IsAdvertShowing());
		// From the main menu, a third press brings up a Yes button, and tapping it quits and logs
		// the quit event.
		Host.Run("key escape");
		Tap("Yes");
		Assert.True(EngineHost.QuitRequested);
		Assert.True(Logged("[analytics] event Game Quit"));
	}

	[Fact]
	public void MuteSilencesTheClicksUntilUnmuted() {
		Tap("Mute");
		Assert.True(SoundController.Instance.soundIsMuted);
		Assert.Equal("btn_muted", Host.Find("Mute").GetComponent<tk2dSprite>().spriteName);
		// The log is cleared so that clicks from earlier taps cannot satisfy the checks that
		// follow.
		EngineHost.Log.Clear();
		Tap("LetsGo", "BackButton");
		Assert.False(Logged("[sound] click"));
		// Unmuting switches the sprite back and makes the next tap click again.
		Tap("Mute", "LetsGo");
		Assert.True(Logged("[sound] click"));
		Assert.Equal("btn_mute", Get<MuteButton>().GetComponent<tk2dSprite>().spriteName);
	}
}
