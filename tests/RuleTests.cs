/*
 * Exercises the game's rules through the GameTest harness: each fact fetches singletons or scene
 * components with Get, drives them directly or through Host's frames, presses and taps and the
 * message box, then checks returned values, PlayerPrefs and the engine log that Logged searches.
 * Values written by Seed come before Restart, and handlers are fetched again after it so the
 * checks read the seeded state. Facts that switch the culture or write temporary files restore the
 * culture or delete the file before asserting.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using AVSimpleUI;
using Xunit;

/// <summary>
/// The game's rules: progress, leaderboards, achievements, the level parser, the end
/// screen's prompts, adverts and the smaller parts.
/// </summary>
public class RuleTests : GameTest {
	/// <summary>
	/// A property, so each use reads GameDataCache.Instance afresh instead of holding one reference
	/// for the whole fact.
	/// </summary>
	static GameDataCache Data { get { return GameDataCache.Instance; } }

	[Fact]
	public void StarsFollowTheTargetTimeAndOnlyTheBestTimeAndStarsAreKept() {
		// GetStarsScoredForLevel both rates and records a time: for level 1, 16 gives three stars,
		// 17 two, 20 one and 21 none.
		Assert.Equal(3, Data.GetStarsScoredForLevel(1, 16));
		Assert.Equal(2, Data.GetStarsScoredForLevel(1, 17));
		Assert.Equal(1, Data.GetStarsScoredForLevel(1, 20));
		Assert.Equal(0, Data.GetStarsScoredForLevel(1, 21));
		// Four times were recorded above, and the best kept is the lowest, 16, not the latest, 21.
		Assert.Equal(16, Data.GetBestTimeForLevel(1));
		// Setting one star after three leaves three, and level 2 is unlocked once level 1 has
		// scored.
		Data.SetStarsForLevel(1, 3);
		Data.SetStarsForLevel(1, 1);
		Assert.Equal(3, Data.GetStarsForLevel(1));
		Assert.True(Data.GetLevelUnlocked(2));
	}

	[Fact]
	public void LevelsAndBikesOutsideTheirRangesAreRefused() {
		// Level 41 is past the range: it scores nothing and cannot be unlocked, and level 0 is not
		// unlocked either.
		Assert.Equal(0, Data.GetStarsScoredForLevel(41, 1));
		Data.UnlockLevel(41);
		Assert.False(Data.GetLevelUnlocked(41) || Data.GetLevelUnlocked(0));
		// Bike indices 5 and -1 are refused, while bike 0 starts unlocked.
		Data.UnlockBike(5);
		Assert.False(Data.IsBikeUnlocked(5) || Data.IsBikeUnlocked(-1));
		Assert.True(Data.IsBikeUnlocked(0));
		// An out-of-range level maps to unknownLeaderboard, whose time reads as -1.
		Assert.Equal(eLeaderboards.unknownLeaderboard, Data.GetLeaderboardTypeForLevel(41));
		Assert.Equal(-1, Data.GetLeaderboardTime(eLeaderboards.unknownLeaderboard));
	}

	[Fact]
	public void ABoardIsSentOnlyOnceEachOfItsLevelsHasATimeAndThenTheirSum() {
		EndLevelHandler end = Get<EndLevelHandler>();
		// Levels 1 to 9 get a time of 10 each, and level 10 has none yet, so levels1_10 has no
		// total.
		for(int level = 1; level < 10; level++) Data.GetStarsScoredForLevel(level, 10);
		Assert.Equal(-1, Data.GetLeaderboardTime(eLeaderboards.levels1_10));
		// Ending level 9 in 9 lowers its best time but still leaves level 10 without a time, so
		// nothing is sent.
		end.ShowLayer(true, "9", 9, 0);
		Assert.False(Logged("[game circle] leaderboard"));
		end.ShowLayer(true, "10", 12, 0);
		// With level 10 at 12, the sum is eight 10s plus 9 plus 12, which makes 101 seconds,
		// logged as 101000.
		Assert.True(Logged("[game circle] leaderboard levels1_10 score 101000"));
		// levels_All still lacks times for the levels past 10.
		Assert.False(Data.CanSubmitLeaderboard(eLeaderboards.levels_All));
	}

	[Fact]
	public void TrickTiersAreNestedAndEachNeedsItsOwnThreshold() {
		AchievementHandler a = Get<AchievementHandler>();
		// The assertions read the arguments as back flips, front flips, wheelie points, endo
		// points and air time: 300 passes 250 but not 500, 120 passes 100 but not 140, and 99
		// falls short of the 100-point endo.
		a.CompletedTrickCombo(3, 0, 300, 99, 120);
		Assert.True(a.AchievementCompleted(eAchievements.combo3BackFlips) && a.AchievementCompleted(eAchievements.doABackFlip));
		Assert.True(a.AchievementCompleted(eAchievements.score250PointWheelie) && !a.AchievementCompleted(eAchievements.score500PointWheelie));
		Assert.True(a.AchievementCompleted(eAchievements.score100AirTime) && !a.AchievementCompleted(eAchievements.score140AirTime));
		Assert.False(a.AchievementCompleted(eAchievements.score100PointEndo) || a.AchievementCompleted(eAchievements.comboFrontAndBackFlip));
		// One front and one back flip in one combo completes the pair, and PlayerPrefs stores 1
		// under "0x3x" plus that achievement's index.
		a.CompletedTrickCombo(1, 1, 0, 0, 0);
		Assert.True(a.AchievementCompleted(eAchievements.comboFrontAndBackFlip));
		Assert.Equal(1, PlayerPrefs.GetInt("0x3x" + (int)eAchievements.comboFrontAndBackFlip));
		// Two seconds on the front wheel alone: 100 points of endo.
		StuntHandler stunts = Get<StuntHandler>();
		// The endo is scored only on the closing call, whose second argument turns true after 121
		// frames with it false.
		for(int frame = 0; frame < 121; frame++) stunts.UpdateStunt(-10, false, true);
		stunts.UpdateStunt(-10, true, true);
		Assert.True(a.AchievementCompleted(eAchievements.score100PointEndo));
	}

	[Fact]
	public void LevelAndTimeAchievementsAndThreeStarBandsAndTheAllBandsAward() {
		AchievementHandler a = Get<AchievementHandler>();
		// Level 31 in 8 seconds completes both time achievements, but not completeLevel1, which
		// belongs to a different level number.
		a.CompletedLevel(31, 8, 0);
		Assert.True(a.AchievementCompleted(eAchievements.completeALevelIn10Secs) && a.AchievementCompleted(eAchievements.completeLevel31In80Secs));
		Assert.False(a.AchievementCompleted(eAchievements.completeLevel1));

		// Seeds 1 under "0x3x" keys 5 to 7, and 3 under the "0x00" keys for levels 31 to 40 and
		// for level 10, before Restart so the new handler loads them.
		for(int band = 0; band < 3; band++) Seed("0x3x" + (5 + band), 1);
		for(int level = 31; level <= 40; level++) Seed("0x00" + (level - 1), 3);
		Seed("0x009", 3);
		Restart();
		a = Get<AchievementHandler>();
		// Finishing level 10 alone does not give the all-bands award; level 35 then completes the
		// 31 to 40 band and the all-bands award with it.
		a.CompletedLevel(10, 20, 3);
		Assert.False(a.AchievementCompleted(eAchievements.get3StarsOn_All));
		a.CompletedLevel(35, 20, 3);
		Assert.True(a.AchievementCompleted(eAchievements.get3StarsOn31_40) && a.AchievementCompleted(eAchievements.get3StarsOn_All));
	}

	[Fact]
	public void CompletingTheLastOtherAchievementCompletesThemAll() {
		// Marks every index from 0 to 28 except 12 and 28, so the two combos below are left to
		// complete.
		for(int i = 0; i < 29; i++) if(i != 12 && i != 28) Seed("0x3x" + i, 1);
		Restart();
		AchievementHandler a = Get<AchievementHandler>();
		// An air time of 140 fills one gap, which is not yet enough for completeAllAchievements;
		// one back flip then fills the other, and the final unlock is logged.
		a.CompletedTrickCombo(0, 0, 0, 0, 140);
		Assert.False(a.AchievementCompleted(eAchievements.completeAllAchievements));
		a.CompletedTrickCombo(1, 0, 0, 0, 0);
		Assert.True(a.AchievementCompleted(eAchievements.completeAllAchievements));
		Assert.True(Logged("achievement unlocked PLAY_ACHIEVEMENT_ID_29"));
	}

	[Fact]
	public void ParserScalesFindsStartFinishAndLowestPointFromAFilePathAsFromResources() {
		// Loads the same level by name from resources and by full path with the second argument
		// true, and both loads must give the same results.
		LevelParser fromResources = new LevelParser();
		fromResources.LoadLevelWithName("Level1");
		LevelParser fromFile = new LevelParser();
		fromFile.LoadLevelWithName(Path.Combine(AppContext.BaseDirectory, "Resources", "XML", "Level1.xml"), true);
		foreach(LevelParser p in new[] { fromResources, fromFile }) {
			Assert.Equal(new Vector3(0, 1.25f, 0).ToString(), p.startPosition.ToString());
			Assert.Equal(40, p.endPosition.x, 3);
			Assert.Equal(-3, p.lowestPoint, 3);
			Assert.Equal(3, p.levelPickups.Count);
			Assert.Single(p.levelObjects);
			Assert.Equal(4, p.levelMeshObjects[0].MeshPoints.Count);
		}

		// A locale with a decimal comma still reads the files' decimal dots.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Switches to a culture whose decimal separator is a comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		string file = Path.GetTempFileName();
		File.WriteAllText(file, "<L><Layer type='Bike' x='12.5' y='0'/></L>");
		LevelParser dotted = new LevelParser();
		dotted.LoadLevelWithName(file, true);
		CultureInfo.CurrentCulture = culture;
		File.Delete(file);
		// x='12.5' scaled down by 100 gives 0.125, so the dot was read as a decimal point.
		Assert.Equal(0.125f, dotted.startPosition.x, 3);
	}

	[Fact]
	public void SharpPointsStayAndSmoothedOnesBecomeACurve() {
		string file = Path.GetTempFileName();
		// Points with z='0' stay as corners, while the point at (100,0) with z='1' is smoothed, so
		// the path bends between indices 1 and 11.
		File.WriteAllText(file, "<L><Point x='0' y='0' type='0' z='0'/><Point x='100' y='0' type='0' z='1'/><Point x='200' y='100' type='0' z='0'/><Point x='300' y='100' type='0' z='0'/></L>");
		LevelParser p = new LevelParser();
		p.LoadLevelWithName(file, true);
		Assert.Equal(15, p.levelBezierPoints.Count);
		Assert.Equal(new Vector3(0, 0, 0).ToString(), p.levelBezierPoints[0].ToString());
		Assert.Equal(new Vector3(1, 0, 0).ToString(), p.levelBezierPoints[1].ToString());
		Assert.Equal(new Vector3(2, 1, 0).ToString(), p.levelBezierPoints[11].ToString());
		// Index 6 lies on that bend, strictly between heights 0 and 1.
		Assert.InRange(p.levelBezierPoints[6].y, 0.01f, 0.99f);
		Assert.Equal(new Vector3(103, 1, 0).ToString(), p.levelBezierPoints[14].ToString());
		// No point is below y 0, so the lowest point is 0.
		Assert.Equal(0, p.lowestPoint);
		File.Delete(file);

		LevelParser missing = new LevelParser();
		// An unknown name leaves the list empty and logs an error with the "XML/" prefix; the call
		// itself does not throw.
		missing.LoadLevelWithName("NoSuchLevel");
		Assert.Empty(missing.levelBezierPoints);
		Assert.True(Logged("ERROR: Error loading in XML file 'XML/NoSuchLevel'"));
	}

	[Fact]
	public void EndScreenFormatsTheTimeAndAsksToRateOnTheThirdPlay() {
		// The value seeded under "0x3x" puts this ShowLayer on the play that opens the rate
		// prompt.
		Seed("0x3x", 2);
		Restart();
		EndLevelHandler end = Get<EndLevelHandler>();
		// 75.456 seconds shows as 1:15.46, which is one minute plus 15.456 rounded to two places;
		// level 40 gets no next-level button.
		end.ShowLayer(false, "40", 75.456f, 10);
		Assert.Equal("1:15.46", end.timeText.text);
		Assert.Equal("10", end.scoreText.text);
		Assert.False(end.nextLevelButton.activeSelf);
		Assert.StartsWith("Rate Me", AVMsgBox.OpenBox);
		// The advert waits until the prompt is answered, and a later ShowLayer does not ask again.
		Assert.False(AVAdMobManager.Instance.IsAdvertShowing());
		AVMsgBox.Answer(AVMsgBoxResponse.NO);
		Assert.True(AVAdMobManager.Instance.IsAdvertShowing());
		end.ShowLayer(false, "40", 1, 0);
		Assert.Null(AVMsgBox.OpenBox);
	}

	[Fact]
	public void TheBetterBikeIsOfferedOnTheFifthPlayAndBoughtSwitchesToIt() {
		Seed("0x3x", 3);
		Restart();
		EndLevelHandler end = Get<EndLevelHandler>();
		// The first ShowLayer offers nothing and the second offers the bike.
		end.ShowLayer(false, "1", 5, 0);
		Assert.Null(AVMsgBox.OpenBox);
		end.ShowLayer(false, "1", 5, 0);
		Assert.Contains("Champion Racer", AVMsgBox.OpenBox);
		Assert.NotNull(Host.Find("IAP Bike Sprite"));
		// Buying takes YES to the offer and then OK, after which the sprite is removed and the
		// quad becomes the active bike.
		AVInAppUnity.SetPaysForTest(true);
		AVMsgBox.Answer(AVMsgBoxResponse.YES);
		AVMsgBox.Answer(AVMsgBoxResponse.OK);
		Assert.Null(Host.Find("IAP Bike Sprite"));
		Assert.Equal(eBikeTypes.eBikeQuadGreen, GameDataCache.activeBike);
	}

	[Fact]
	public void InterstitialsFollowTwoPlaysAfterAWinAndEveryOtherFailure() {
		Seed("0x3x", 3);
		Restart();
		StartLevel("1");
		Host.Press("go");
		WaitForEnd();
		// A win is not followed by an interstitial, but the restarted run after it is.
		Assert.False(Logged("[ads] interstitial shown"));
		Tap("1. Restart");
		WaitForEnd();
		Assert.True(Logged("[ads] interstitial shown"));

		// With "go" released, each round crashes three times by moving the body to x = -20.
		Host.Release();
		for(int round = 0; round < 2; round++) {
			EngineHost.Log.Clear();
			Tap("1. Restart");
			for(int crash = 0; crash < 3; crash++) {
				Host.Wait(1);
				Get<LevelControl>().player.body.transform.position = new Vector3(-20, 0, 0);
				Host.Wait(5);
			}
			Assert.Equal("LEVEL FAILED", Get<EndLevelHandler>().titleText.text);
			// The log is cleared each round, so each check sees one failure: the first failure
			// shows an interstitial and the second does not.
			Assert.Equal(round == 0, Logged("[ads] interstitial shown"));
		}
		Assert.True(Logged("[ads] banner shown at eAdConfigBottomLeft"));
	}

	[Fact]
	public void HouseAdShowsAtTheEndOpensItsUrlAndRotatesWrapsAndFallsBack() {
		DynamicAds ad = Get<DynamicAds>();
		// The shown ad is scaled to 1.8; tapping it logs its link, hides the ad and its close
		// button, and sets avasp0 to 2.
		Get<HouseAdHandler>().ShowHouseAd();
		Assert.True(ad.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(1.8f, ad.transform.localScale.x, 3);
		Tap("House Ad");
		Assert.True(Logged("[house ad] open market://details?id=com.example.othergame1 from slot1"));
		Assert.False(Active("Close Ad") || ad.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(2, PlayerPrefs.GetInt("avasp0"));
		ad.Hide();
		Assert.Equal(1, ad.nextHouseAdIncrement);

		// An unknown slot loads nothing until a fallback advert is added, which the ad then takes.
		ad.ReloadAdWithSlotId("slot9");
		Assert.False(ad.loadedAd);
		AVHouseAdManager.Manager.AddAdvert("slotFallback", new AVHouseAd { image = new Texture2D(100, 100), adURL = "fallback" });
		Assert.True(ad.loadedAd);
		ad.Show();
		Tap("House Ad");
		Assert.True(Logged("[house ad] open fallback from slotFallback"));

		// A destroyed ad no longer takes downloads.
		ad.canUseFallback = false;
		// slot7 is requested and the ad is destroyed before its advert arrives, so the late advert
		// is not loaded.
		ad.ReloadAdWithSlotId("slot7");
		UnityEngine.Object.Destroy(ad.gameObject);
		AVHouseAdManager.Manager.AddAdvert("slot7", new AVHouseAd { image = new Texture2D(100, 100), adURL = "late" });
		Assert.False(ad.loadedAd);
	}

	[Fact]
	public void BackgroundLayersRepeatScrollAtTheirSpeedsAndWrap() {
		Transform back = Host.Find("Back Parallax").transform;
		// The back layer holds four copies, and the middle layer moves 1.2 to the left per second
		// of waiting.
		Assert.Equal(4, back.childCount);
		Host.Wait(1);
		float x = Host.Find("Middle Parallax").transform.localPosition.x;
		Host.Wait(1);
		Assert.Equal(-1.2f, Host.Find("Middle Parallax").transform.localPosition.x - x, 2);
		Host.Wait(10);
		// After ten more seconds the back layer is still between -5 and 0, so it has wrapped
		// instead of drifting away.
		Assert.InRange(back.position.x, -5, 0);
		// After StopParallax the back layer no longer moves.
		Get<BackgroundParallax>().StopParallax();
		x = back.position.x;
		Host.Wait(1);
		Assert.Equal(x, back.position.x);
	}

	[Fact]
	public void GameCircleCallsPassOnWhileItIsAvailable() {
		// While the interface is available, each call passes on and is logged.
		GameCircleInterface.ShowAchievements();
		GameCircleInterface.ShowLeaderboard("levels1_10");
		GameCircleInterface.UnlockAchievement("a");
		Assert.True(Logged("[game circle] achievements shown") && Logged("[game circle] leaderboard shown levels1_10") && Logged("[game circle] achievement unlocked a"));
	}

	[Fact]
	public void ButtonEventsReachTheirSubscribersAndNothingFailsWithoutThem() {
		GameObject go = new GameObject("Button");
		ButtonEventHandler button = go.AddComponent<ButtonEventHandler>();
		// A click with no subscriber must log no error; after subscribing, the click passes the
		// button itself and the press passes false.
		go.SendMessage("OnClick");
		ButtonEventHandler clicked = null;
		bool? pressed = null;
		button.onTouchUpInside += b => clicked = b;
		button.onTouchPress += (b, down) => pressed = down;
		go.SendMessage("OnClick");
		go.SendMessage("OnPress", false);
		Assert.Same(button, clicked);
		Assert.False(pressed);
		Assert.False(Logged("ERROR"));
	}

	[Fact]
	public void CollisionCountCountsMatchingContactsAndNeverGoesBelowZero() {
		StartLevel("1");
		Host.Wait(1);
		// After one frame the back wheel counts at least one contact.
		CollisionCount wheel = Get<LevelControl>().player.backWheel;
		int count = wheel.Count;
		Assert.True(count > 0);
		GameObject ground = Host.Find("Ground"), rock = new GameObject("Rock");
		// The rock's trigger does not change the count; then five ground exits and a trigger exit
		// bring it to 0, not below.
		wheel.gameObject.SendMessage("OnTriggerEnter", rock.AddComponent<BoxCollider>());
		Assert.Equal(count, wheel.Count);
		for(int i = 0; i < 5; i++) wheel.gameObject.SendMessage("OnCollisionExit", new Collision { gameObject = ground });
		wheel.gameObject.SendMessage("OnTriggerExit", ground.GetComponent<Collider>());
		Assert.Equal(0, wheel.Count);
	}
}
