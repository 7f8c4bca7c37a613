/*
 * Checks single rules the full-game tests rely on: time formatting under any culture, the trial
 * summary text, when a finish counts as a record, how buttons of one colour share their platforms,
 * how a repeated hit restarts a Hold countdown, and which entries the exit counts.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

namespace LD46.Tests
{
	/// <summary>The rules the jobs rest on, where a fault could hide.</summary>
	public class RuleTests
	{
		[Fact]
		public void TimesAreShownAsSecondsAndCutMilliseconds()
		{
			InterfaceController ui = new Game().scene.ui;
			ui.SetTime(5.25f);
			Assert.Equal("05 250", ui.secs.text + " " + ui.millis.text);
			ui.SetTime(7f);
			Assert.Equal("07 000", ui.secs.text + " " + ui.millis.text);
			// 12.3456 gives 12.345, not 12.346: the fourth decimal is cut, not rounded.
			Assert.Equal("12.345", LevelScreen.GetTimeString(12.3456f));

			// A culture that writes a decimal comma shows the same.
			CultureInfo culture = CultureInfo.CurrentCulture;
			// de-DE writes a decimal comma, yet the text must keep its point.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				ui.SetTime(5.25f);
				Assert.Equal("05 250", ui.secs.text + " " + ui.millis.text);
				Assert.Equal("12.345", LevelScreen.GetTimeString(12.3456f));
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void TheTrialSummaryOfNoDataSaysSoAndOfTimesAddsThemUp()
		{
			LevelScreen screen = new Game().scene.levelScreen;
			screen.SetTrialTimes(new[] { -1f, -1f });
			Assert.Equal("No Data", screen.trialTimes.text);
			screen.SetTrialTimes(new[] { 1.5f, 2.25f });
			// Each line is index : time, then the dash line and the sum, 1.5 + 2.25 = 3.75.
			Assert.Equal("0 : 01.500\n1 : 02.250\n--------------\nTOTAL : 03.750", screen.trialTimes.text);
		}

		[Fact]
		public void OnlyAFasterOrFirstFinishIsARecordAndTheBestIsKept()
		{
			Game game = new Game();
			SaveData save = game.scene.game.GetComponent<SaveData>();
			Assert.True(save.SaveLevelTime(1, 9f));
			Assert.False(save.SaveLevelTime(1, 9.5f));
			// 9 is first, so a record; 9.5 is slower and keeps 9; 8 beats it.
			Assert.True(save.SaveLevelTime(1, 8f));
			save.SaveTrialTime(0, 4f);
			SaveData again = new Game(game.prefs).scene.game.GetComponent<SaveData>();
			// A second start on the same file reads -1 for every slot never saved.
			Assert.Equal(new[] { -1f, 8f }, again.GetLevelTimes());
			Assert.Equal(new[] { 4f, -1f }, again.GetTrialTimes());
		}

		/// <summary>A projectile's hit, as the button's collision helper reports it.</summary>
		static void Hit(ToggleButton button)
		{
			button.GetComponentInChildren<CollisionHelper>().CollisionEnter();
		}

		[Fact]
		public void AColourTurnsOffOnlyWhenNoButtonOfItIsStillPressed()
		{
			Game game = new Game();
			game.Play("02");
			ToggleButton[] red = game.Level.redButtons;
			MeshCollider bridge = game.Level.redToggles[0].GetComponent<MeshCollider>();
			Hit(red[0]);
			game.Do("wait 2");
			Hit(red[1]);
			game.Do("wait 3.5");
			Assert.False(red[0].pressed);
			// Red[0] was hit at 0 s and has let go by 5.5 s, but red[1], hit at 2 s, still holds
			// the bridge on until about 7.5 s.
			Assert.True(bridge.enabled);
			game.Do("wait 2");
			Assert.False(bridge.enabled);
		}

		[Fact]
		public void ASecondHitOnAPressedHoldButtonRestartsItsCountdownWithoutASecondPress()
		{
			Game game = new Game();
			game.Play("02");
			ToggleButton button = game.Level.redButtons[0];
			int presses = 0;
			button.OnButtonPress += colour => presses++;
			Hit(button);
			game.Do("wait 3");
			Hit(button);
			game.Do("wait 3");
			Assert.True(button.pressed);
			Assert.Equal(1, presses);
			game.Do("wait 2.5");
			// Hits at 0 and 3 s leave the button pressed at 6 s with one press event; by 8.5 s it
			// lets go, counted from the second hit.
			Assert.False(button.pressed);
		}

		[Fact]
		public void TheExitIgnoresWhatIsNotItsPlayerAndASecondEntry()
		{
			Game game = new Game();
			game.Play("01");
			int completions = 0;
			game.Level.LevelComplete += () => completions++;
			TriggerHelper exit = game.Level.levelExit.GetComponentInChildren<TriggerHelper>();
			game.Shoot("900 400");
			exit.TriggerEnter(game.InFlight[0].gameObject);
			Assert.Equal(0, completions);
			exit.TriggerEnter(game.Level.player.gameObject);
			exit.TriggerEnter(game.Level.player.gameObject);
			// A projectile in the exit finishes nothing; the player finishes once, and its second
			// entry is ignored.
			Assert.Equal(1, completions);
		}
	}
}
