/*
 * Plays levels through StartLevel, which taps through the main menu with the first bike, then
 * steers with Host.Press and Host.Release and moves simulated time on with Host.Wait. Player and
 * Hud look the level objects up again on every use, so they reach the objects of the current level
 * after a respawn or a new level. Checks read the HUD texts, the log of sounds and vibrations, the
 * end layer, and the progress that is still saved after Restart.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using AVSimpleUI;
using Xunit;

/// <summary>
/// Levels as they are loaded, built and ridden.
/// </summary>
public class RideTests : GameTest {
	static PlayerController Player { get { return Get<LevelControl>().player; } }
	static HudHandler Hud { get { return Get<HudHandler>(); } }

	[Fact]
	public void StartingALevelBuildsItAndPlacesTheBikeAtTheStart() {
		StartLevel("1");
		LevelControl control = Get<LevelControl>();
		// Level 1 holds three pickups, and its finish lies at x 40.
		Assert.Equal(3, control.PickupObjects.Count);
		Assert.NotNull(Host.Find("flag1.png"));
		Assert.NotNull(Host.Find("Ground"));
		Assert.Equal(40, control.finishPosition.x, 3);
		Vector3 body = Player.body.transform.position;
		// The bike starts at x 0 and rests between 0.5 and 1.25 units up.
		Assert.Equal(0, body.x, 1);
		Assert.InRange(body.y, 0.5f, 1.25f);
		Assert.Equal("1", GameDataCache.CurrentLevel);
		Assert.True(Logged("[sound] whistle"));
		// Level1.xml's mesh points (x, y, x2, y2 in hundredths), two triangles between neighbours.
		Mesh ground = Host.Find("Mesh").GetComponent<MeshFilter>().mesh;
		Assert.Equal(new[] { -500, 0, -500, -300, 1500, 0, 1500, -300, 2500, -60, 2500, -300, 5000, -60, 5000, -300 },
			ground.vertices.SelectMany(v => new[] { (int)System.Math.Round(v.x * 100), (int)System.Math.Round(v.y * 100) }));
		// Vertex 2i is the top of column i and vertex 2i+1 its bottom, so each pair of
		// neighbouring columns gives the triangles (2i, 2i+2, 2i+1) and (2i+1, 2i+2, 2i+3); for i
		// = 0 these are 0,2,1 and 1,2,3.
		Assert.Equal(new[] { 0, 2, 1, 1, 2, 3, 2, 4, 3, 3, 4, 5, 4, 6, 5, 5, 6, 7 }, ground.triangles);

		GameObject coin = control.PickupObjects[0].gameObject;
		control.CleanupData();
		// The coin's object tests false once CleanupData has destroyed it.
		Assert.False(coin);
	}

	[Fact]
	public void GoAndStopTouchesDriveTheBikeAndTheCameraFollows() {
		StartLevel("1");
		Host.Wait(0.5f);
		Host.Press("go");
		Host.Wait(1.5f);
		BikeInputHandler input = Get<BikeInputHandler>();
		// The go button dims to alpha 0.7 while it is held and returns to 1 on release.
		Assert.Equal(0.7f, input.goButton.color.a);
		float speed = Player.body.velocity.x;
		Assert.True(speed > 3, "speed " + speed);
		// The camera stays about 3 units ahead of the body, between 2.8 and 3.01.
		Assert.InRange(Camera.main.transform.position.x - Player.body.transform.position.x, 2.8f, 3.01f);
		Host.Release();
		Assert.Equal(1f, input.goButton.color.a);
		Host.Press("stop");
		Host.Wait(0.5f);
		// Holding stop for 0.5 s takes more than 2 off the speed that was reached.
		Assert.True(Player.body.velocity.x < speed - 2);
	}

	[Fact]
	public void RidingToTheFlagTakesEachPickupAndEndsTheLevelComplete() {
		StartLevel("1");
		Host.Press("go");
		while(Player.body.transform.position.x < 12) Host.Wait(0.1f);
		// By x 12 a coin has been taken: its sound is logged and the score is at least 100.
		Assert.True(Logged("[sound] coin") && int.Parse(Hud.scoreText.text) >= 100);
		while(Player.body.transform.position.x < 20) Host.Wait(0.1f);
		// Between x 12 and x 20 a hit leaves 60 health and makes the device vibrate, and by x 32
		// health is back to 100.
		Assert.Equal("60", Hud.healthText.text);
		Assert.True(Logged("[vibrate]"));
		while(Player.body.transform.position.x < 32) Host.Wait(0.1f);
		Assert.Equal("100", Hud.healthText.text);
		WaitForEnd();

		EndLevelHandler end = Get<EndLevelHandler>();
		Assert.Equal("LEVEL COMPLETE", end.titleText.text);
		// The pattern accepts 0:00.00 to 0:09.99, so the run has to finish in under ten seconds.
		Assert.Matches(new Regex(@"^0:0\d\.\d\d$"), end.timeText.text);
		Assert.All(end.starSprites, s => Assert.Equal("star_obtained", s.spriteName));
		Assert.True(end.nextLevelButton.activeInHierarchy);
		Assert.Equal(Hud.scoreText.text, end.scoreText.text);
		Assert.True(GameDataCache.Instance.GetLevelUnlocked(2));
		Assert.True(Get<AchievementHandler>().AchievementCompleted(eAchievements.completeLevel1));

		// After a fresh start, the three stars, a best time under 16 and the achievement are still
		// there, read back from saved progress.
		Restart();
		Assert.Equal(3, GameDataCache.Instance.GetStarsForLevel(1));
		Assert.True(GameDataCache.Instance.GetBestTimeForLevel(1) < 16);
		Assert.True(Get<AchievementHandler>().AchievementCompleted(eAchievements.completeLevel1));
	}

	[Fact]
	public void CrashesCostALifeAndRespawnUntilTheLevelFails() {
		StartLevel("1");
		Host.Wait(1);
		// Turning the body upside down at x 5 starts a crash; half a second later, health has
		// fallen to between 50 and 90.
		Player.body.transform.rotation = Quaternion.Euler(0, 0, 180);
		Player.body.transform.position = new Vector3(5, 0.5f, 0);
		Host.Wait(0.5f);
		Assert.InRange(int.Parse(Hud.healthText.text), 50, 90);
		// After a further 4.5 s one life is gone, health is refilled and the bike is back at x 0.
		Host.Wait(4.5f);
		Assert.Equal("2", Hud.livesText.text);
		Assert.Equal("100", Hud.healthText.text);
		Assert.Equal(0, Player.body.transform.position.x, 1);

		// A mine that empties the health while the head is down costs one life, not two.
		Host.Wait(1);
		Player.body.transform.rotation = Quaternion.Euler(0, 0, 180);
		Player.body.transform.position = new Vector3(5, 0.5f, 0);
		Host.Wait(0.2f);
		// Health is taken down by 70 before the still upside-down body is placed at x 17, so the
		// mine there and the crash end the life together, and lives go from 2 to only 1.
		Hud.ResetHud(false);
		Hud.AddDamage(70);
		Player.body.transform.position = new Vector3(17, 0.5f, 0);
		Host.Wait(2.5f);
		Assert.Equal("1", Hud.livesText.text);

		// Three lives: the level fails on the third crash, not before.
		Assert.False(Active("End Layer"));
		Host.Wait(1);
		// Ground starts at x -5, so a body left at x -20 has nothing under it, and the third crash
		// follows.
		Player.body.transform.position = new Vector3(-20, 0, 0);
		Host.Wait(5);
		Assert.Equal("LEVEL FAILED", Get<EndLevelHandler>().titleText.text);
		Assert.False(Get<EndLevelHandler>().nextLevelButton.activeInHierarchy);
	}

	[Fact]
	public void AFlipAddsItsPointsToTheScoreAndCompletesItsAchievement() {
		StartLevel("1");
		Host.Wait(1);
		Player.leanSpeed = 6.2832f;
		// Starting 6.2 units up from rest, with go held for 1.2 s and 2 s to land, the jump has to
		// earn both the back-flip and the air-time achievements and raise the score to at least
		// 125.
		Player.body.transform.position = new Vector3(5, 6.2f, 0);
		Player.body.velocity = Vector3.zero;
		Host.Press("go");
		Host.Wait(1.2f);
		Host.Release();
		Host.Wait(2);
		AchievementHandler achievements = Get<AchievementHandler>();
		Assert.True(achievements.AchievementCompleted(eAchievements.doABackFlip));
		Assert.True(achievements.AchievementCompleted(eAchievements.score25AirTime));
		Assert.True(int.Parse(Hud.scoreText.text) >= 125);
	}

	[Fact]
	public void NextGoesThroughTheBikePickerIntoTheNextLevel() {
		StartLevel("1");
		Host.Press("go");
		WaitForEnd();
		Host.Release();
		Tap("3. Next");
		Assert.True(Active("Bike Picker"));
		Tap("5Bike");
		Assert.StartsWith("Bike Locked", AVMsgBox.OpenBox);
		// NO leaves bike 5 locked, and NextButton then goes on with the current bike into level 2,
		// which also has three pickups.
		AVMsgBox.Answer(AVMsgBoxResponse.NO);
		Tap("NextButton");
		Assert.Equal("Level 2", Hud.levelText.text);
		Assert.Equal(3, Get<LevelControl>().PickupObjects.Count);
	}
}
