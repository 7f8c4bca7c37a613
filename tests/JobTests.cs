/*
 * Plays the example game end to end through the Game helper: each test builds a fresh scene on its
 * own temporary prefs file, drives it with text commands such as click, key, mouse and wait, and
 * checks the printed show report, the clock labels, Time.timeScale, the projectiles in flight or
 * the saved PlayerPrefs. Where saved data must outlive a start, a second Game is built on the
 * first one's prefs path, so it reads the same file.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace LD46.Tests
{
	/// <summary>One test a job of the game, played as a player plays it.</summary>
	public class JobTests
	{
		[Fact]
		public void StartShowsTheTitleAndTheLevelList()
		{
			Game game = new Game();
			// After 0.6 s the whiteout reads 0.00 and its object is off; a fresh prefs file holds
			// no times, so both levels show --.-- and the trial shows No Data.
			string show = game.Do("wait 0.6", "show");
			Assert.Contains("screen: Title; whiteout: 0.00", show);
			Assert.False(game.scene.ui.whiteout.gameObject.activeSelf);
			Assert.Contains("level 01: --.--\nlevel 02: --.--\ntrial: No Data", show);
		}

		[Fact]
		public void TitleStartSwapsToTheLevelListUnderTheFade()
		{
			Game game = new Game();
			// At 0.1 s after the click the whiteout is at 0.56 and Title is still on; a second
			// later the list is on and the fade gone, and clicking start again is refused.
			Assert.Contains("screen: Title; whiteout: 0.56", game.Do("wait 0.6", "click start", "wait 0.1", "show"));
			Assert.Contains("screen: Levels; whiteout: 0.00", game.Do("wait 1", "show"));
			Assert.Contains("error: the Title screen is not on", game.Do("click start"));
		}

		[Fact]
		public void ALevelClickLoadsTheLevelAndTheClockRunsAfterTheStartSequence()
		{
			Game game = new Game();
			game.Do("click start", "wait 1", "click level 01", "wait 0.6");
			Assert.Contains("screen: Game", game.Do("show"));
			Assert.False(game.Level.player.playing);
			Assert.Equal("00", game.scene.ui.secs.text);
			Assert.Equal("000", game.scene.ui.millis.text);
			game.Do("wait 1.4");
			Assert.True(game.Level.player.playing);
			// Clicked, then 0.6 + 1.4 = 2 s waited, the clock shows 0.8 to 1 s, so it started 1 to
			// 1.2 s after the click.
			Assert.InRange(float.Parse(game.scene.ui.secs.text + "." + game.scene.ui.millis.text), 0.8f, 1f);
		}

		[Fact]
		public void KeysWalkAtACappedSpeedAndJumpFromTheGroundOnly()
		{
			Game game = new Game();
			game.Play("01");
			Transform player = game.Level.player.transform;
			game.Do("key D down", "wait 1", "key D up", "wait 0.5");
			float x = player.position.x;
			// x + 7 between 5 and 6 puts the player at x -2 to -1; half the holding time to the
			// left then brings it back 2.5 to 3.5, about half as far.
			Assert.InRange(x + 7f, 5f, 6f);
			game.Do("key A down", "wait 0.5", "key A up", "wait 0.5");
			Assert.InRange(x - player.position.x, 2.5f, 3.5f);

			// Held through the whole jump, W lifts the player once; it rises slower than it falls.
			List<float> heights = new List<float>();
			game.Do("key W down");
			for (int i = 0; i < 20; i++)
			{
				Engine.Frame(1f / 60f);
				// Height is counted from y = -3.5.
				heights.Add(player.position.y + 3.5f);
			}
			int apex = heights.IndexOf(heights.Max());
			Assert.InRange(heights.Max(), 2f, 3f);
			// FindIndex from the apex gives the landing frame; the fall must take fewer frames
			// than the rise, so an apex at frame 8 needs a landing before frame 16.
			Assert.True(heights.FindIndex(apex, h => h < 0.05f) - apex < apex);
		}

		[Fact]
		public void AimingSlowsTimeAndReleaseShootsTowardThePointerHarderForALongerIndicator()
		{
			Game game = new Game();
			game.Play("01");
			game.Do("mouse 827 192", "key Space down", "wait 0.5");
			Assert.True(game.Level.player.strength.gameObject.activeSelf);
			// Half a second of aiming already holds timeScale at 0.6 to 0.8.
			Assert.InRange(Time.timeScale, 0.6f, 0.8f);
			game.Do("key Space up", "wait 0.1");
			Rigidbody far = game.InFlight.Single().GetComponent<Rigidbody>();
			// This pointer gives an x speed of 19 to 21, while the closer pointer below gives only
			// 1 to 3.
			Assert.InRange(far.velocity.x, 19f, 21f);
			Assert.False(game.Level.player.strength.gameObject.activeSelf);

			game.Shoot("266 192");
			Rigidbody near = game.InFlight.Single(p => p.GetComponent<Rigidbody>() != far).GetComponent<Rigidbody>();
			Assert.InRange(near.velocity.x, 1f, 3f);
		}

		[Fact]
		public void SlowMotionLastsFiveRealSecondsThenRefills()
		{
			Game game = new Game();
			game.Play("01");
			SlowMoController slowMo = game.Level.player.GetComponent<SlowMoController>();
			Material indicator = slowMo.slowMoIndicator.material;
			game.Do("key Space down", "wait 2");
			// Two seconds into a five-second budget leave three fifths, so _Ratio sits near 0.6
			// while timeScale is 0.1.
			Assert.Equal(0.1f, Time.timeScale, 2);
			Assert.InRange(indicator.GetFloat("_Ratio"), 0.55f, 0.65f);
			game.Do("wait 3.5");
			// At 5.5 s the budget is spent: slow motion ends and time runs near full speed though
			// Space is still held.
			Assert.False(slowMo.IsActive());
			Assert.True(Time.timeScale > 0.9f);
			game.Do("key Space up", "wait 2");
			Assert.Equal(1f, indicator.GetFloat("_Ratio"));

			// A short aim ends with its release: its budget timer raises no timeout later.
			int timeouts = 0;
			slowMo.Timeout += () => timeouts++;
			game.Do("key Space down", "wait 1", "key Space up", "wait 5");
			// The 1 s aim plus 5 s wait passes the five-second mark, so a timer still running
			// would have counted here.
			Assert.Equal(0, timeouts);
		}

		[Fact]
		public void TheSixthShotReusesTheOldestProjectileAndOneReturnsAfterItsLife()
		{
			Game game = new Game();
			game.Play("01");
			game.Shoot("900 400");
			Projectile oldest = game.InFlight.Single();
			for (int i = 0; i < 4; i++) game.Shoot("900 400");
			Assert.Equal(5, game.InFlight.Length);
			game.Shoot("900 400");
			// Five shots fill the set; the sixth reuses the oldest, which is back near the start
			// at x -7 to -5 instead of far right.
			Assert.Equal(5, game.InFlight.Length);
			Assert.InRange(oldest.transform.position.x, -7f, -5f);
			game.Do("wait 1.8");
			Assert.InRange(game.InFlight.Length, 1, 4);
			// 1.8 s later some projectiles have returned but the reused one, launched last, is
			// still out.
			Assert.Contains(oldest, game.InFlight);
		}

		[Fact]
		public void AShotHoldButtonTurnsItsPlatformsOnUntilItsTimeoutAndASwitchFlips()
		{
			Game game = new Game();
			game.Play("02");
			game.Shoot("920 600");
			string show = game.Do("wait 0.5", "show");
			Assert.Contains("button Red Hold: pressed yes; ring 0.9", show);
			Assert.Contains("platform Red: on", show);
			// 5.5 s after the hit the Hold button's countdown has run out and the red platforms
			// are off again.
			Assert.Contains("platform Red: off", game.Do("wait 5", "show"));

			game.Shoot("40 600");
			Assert.Contains("button Blue Switch: pressed yes; ring 1.00", game.Do("wait 0.5", "show"));
			Assert.Contains("platform Blue: on", game.Do("show"));
			game.Shoot("40 600");
			// A Switch button holds its colour on with a full ring until the next shot flips it
			// off.
			Assert.Contains("platform Blue: off", game.Do("wait 0.5", "show"));
		}

		[Fact]
		public void ReachingTheExitSavesTheBestTimeShowsNewRecordAndBringsBackTheList()
		{
			Game game = new Game();
			game.Play("01");
			game.WalkToExit();
			// Label 01 saves under level_0; the walk to the exit takes 2 to 4 s.
			float best = PlayerPrefs.GetFloat("level_0", -1f);
			Assert.InRange(best, 2f, 4f);
			Assert.Contains("screen: Game; whiteout: 0.00", game.Do("wait 1.5", "show"));
			string show = game.Do("wait 1.5", "show");
			Assert.Contains("screen: Levels", show);
			Assert.Contains("level 01: " + LevelScreen.GetTimeString(best), show);
			// At 1.5 s after finishing the Game screen is still up without whiteout; at 3 s the
			// list is back with the saved time and the record mark.
			Assert.Contains("new record: yes", show);
		}

		[Fact]
		public void TheTrialPlaysEveryLevelAndShowsTheTrialTimesAndTotal()
		{
			Game game = new Game();
			game.Do("click start", "wait 1", "click trial", "wait 1.5");
			game.WalkToExit();
			game.Do("wait 1");
			// One second after the first exit the trial has moved to Level 02 itself, with no
			// click.
			Assert.Equal("Level 02", game.Level.gameObject.name);
			game.FinishLevelTwo();
			string show = game.Do("wait 3", "show");
			float first = PlayerPrefs.GetFloat("trial_0", -1f), second = PlayerPrefs.GetFloat("trial_1", -1f);
			Assert.True(first > 0f && second > 0f);
			Assert.Contains("screen: Levels", show);
			Assert.Contains("trial: 0 : " + LevelScreen.GetTimeString(first) + "; 1 : " + LevelScreen.GetTimeString(second)
				+ "; --------------; TOTAL : " + LevelScreen.GetTimeString(first + second), show);
			// Trial finishes are kept under trial_0 and trial_1 only; the level time stays
			// unsaved.
			Assert.Contains("level 01: --.--", show);
		}

		[Fact]
		public void SavedTimesShowAgainAtTheNextStart()
		{
			Game game = new Game();
			game.Play("02");
			game.FinishLevelTwo();
			string time = LevelScreen.GetTimeString(PlayerPrefs.GetFloat("level_1", -1f));
			// The second start on the same prefs file shows the time saved by the first.
			Assert.Contains("level 02: " + time, new Game(game.prefs).Do("show"));
		}

		[Fact]
		public void ResetDataClearsTheSavedTimes()
		{
			Game game = new Game();
			game.Play("01");
			game.WalkToExit();
			game.Do("menu ResetData");
			// After the ResetData menu entry, a start on the same file finds no saved time.
			Assert.Contains("level 01: --.--", new Game(game.prefs).Do("show"));
		}
	}
}
