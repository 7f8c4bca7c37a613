using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace LD46.Example
{
	/// <summary>Reads the player's commands, one a line, and plays them on the scene.</summary>
	public class Commands
	{
		readonly Scene scene;
		readonly TextWriter output;

		public Commands(Scene scene, TextWriter output)
		{
			this.scene = scene;
			this.output = output;
		}

		static void Main(string[] args)
		{
			// The first argument, if given, sets PlayerPrefs.path; otherwise it is
			// "playerprefs.txt".
			PlayerPrefs.path = args.Length > 0 ? args[0] : "playerprefs.txt";
			Commands commands = new Commands(Scene.Build(), Console.Out);
			// One 60 Hz frame runs before the first command is read.
			Engine.Frame(1f / 60f);
			string line;
			while ((line = Console.ReadLine()) != null) commands.Run(line);
		}

		public void Run(string line)
		{
			// Words are split on single spaces, so runs of spaces count as one and tabs do not
			// separate. Blank lines and lines starting with "#" do nothing.
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return;
			string error = Do(w);
			if (error != null) output.WriteLine("error: " + error);
		}

		/// <summary>Carries out one command; returns what was wrong with it, if anything.</summary>
		string Do(string[] w)
		{
			InterfaceController ui = scene.ui;
			// The first two words, joined, pick the command; the word count then tells "click
			// start" from "click level 01".
			string command = w[0] + (w.Length > 1 ? " " + w[1] : "");
			if (command == "click start" && w.Length == 2)
				return On(ui.titleScreen, ui.TitleStart);
			if (command == "click trial" && w.Length == 2)
				return On(ui.levelScreen, ui.ChallengeStart);
			if (command == "click level" && w.Length == 3)
			{
				LevelButton button = Buttons().FirstOrDefault(b => b.label.text == w[2]);
				return button == null ? "no level " + w[2] : On(ui.levelScreen, button.Click);
			}
			// Enum.TryParse also takes a number, so "key 32 down" is read as that key code.
			if (w[0] == "key" && w.Length == 3 && Enum.TryParse(w[1], out KeyCode key) && (w[2] == "down" || w[2] == "up"))
				Input.SetKey(key, w[2] == "down");
			else if (command == "mouse down" || command == "mouse up")
				Input.SetKey(KeyCode.Mouse0, w[1] == "down");
			else if (w[0] == "mouse" && w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
				&& float.TryParse(w[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
				Input.mousePosition = new Vector3(x, y, 0f);
			else if (w[0] == "wait" && w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
				for (int i = 0; i < Math.Round(seconds * 60f); i++) Engine.Frame(1f / 60f);
			else if (w[0] == "menu" && w.Length == 2)
				return Menu(w[1]);
			else if (w[0] == "show" && w.Length == 1)
				Show();
			else
				return "unknown command: " + string.Join(" ", w);
			return null;
		}

		/// <summary>A click reaches a button only while its screen is on.</summary>
		static string On(CanvasGroup screen, Action click)
		{
			// A screen under an inactive parent counts as off.
			if (!screen.gameObject.activeInHierarchy) return "the " + screen.gameObject.name + " screen is not on";
			click();
			return null;
		}

		LevelButton[] Buttons()
		{
			// Buttons come in the order of the children under buttonTarget.
			return scene.levelScreen.buttonTarget.transform.Cast<Transform>().Select(t => t.GetComponent<LevelButton>()).ToArray();
		}

		/// <summary>What the editor's context menu does: SaveData's method of that entry, called.</summary>
		string Menu(string item)
		{
			SaveData saveData = scene.game.GetComponent<SaveData>();
			// The match is on the ContextMenu text, including non-public methods. The first match
			// wins, and it is invoked with no arguments.
			MethodInfo method = typeof(SaveData).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item);
			if (method == null) return "no menu entry " + item;
			method.Invoke(saveData, null);
			return null;
		}

		void Show()
		{
			InterfaceController ui = scene.ui;
			// The first screen whose own flag is active is reported, in the order title, levels,
			// game.
			CanvasGroup screen = new[] { ui.titleScreen, ui.levelScreen, ui.gameScreen }.FirstOrDefault(s => s.gameObject.activeSelf);
			output.WriteLine("screen: {0}; whiteout: {1}", screen == null ? "none" : screen.gameObject.name, F(ui.whiteout.alpha));
			output.WriteLine("clock: {0}.{1}", ui.secs.text, ui.millis.text);
			foreach (LevelButton button in Buttons()) output.WriteLine("level {0}: {1}", button.label.text, button.timeLabel.text);
			// Newlines become "; " so the trial summary stays on one line.
			output.WriteLine("trial: " + scene.levelScreen.trialTimes.text.Replace("\n", "; "));
			output.WriteLine("new record: " + YesNo(ui.newRecord.gameObject.activeSelf));
			LevelController level = UnityEngine.Object.FindObjectsOfType<LevelController>().FirstOrDefault();
			if (level == null)
			{
				output.WriteLine("no level");
				return;
			}
			PlayerController player = level.player;
			output.WriteLine("player: {0}; playing: {1}", player.transform.position, YesNo(player.playing));
			output.WriteLine("time scale: {0}; slow motion left: {1}", F(Time.timeScale),
				F(player.GetComponent<SlowMoController>().slowMoIndicator.material.GetFloat("_Ratio")));
			foreach (ToggleButton b in UnityEngine.Object.FindObjectsOfType<ToggleButton>())
				output.WriteLine("button {0} {1}: pressed {2}; ring {3}", b.toggleType, b.buttonType, YesNo(b.pressed), F(b.timerRenderer.materials[0].GetFloat("_Ratio")));
			var colours = new[] { (ToggleType.Red, level.redToggles), (ToggleType.Green, level.greenToggles), (ToggleType.Yellow, level.yellowToggles), (ToggleType.Blue, level.blueToggles) };
			foreach ((ToggleType colour, TogglePlatform[] platforms) in colours)
				foreach (TogglePlatform platform in platforms)
					output.WriteLine("platform {0}: {1}", colour, platform.GetComponent<MeshCollider>().enabled ? "on" : "off");
			output.WriteLine("projectiles in flight: " + UnityEngine.Object.FindObjectsOfType<Projectile>().Length);
		}

		/// <summary>
		/// Two decimals in the invariant culture give the same text in every locale.
		/// </summary>
		static string F(float value) { return value.ToString("0.00", CultureInfo.InvariantCulture); }
		static string YesNo(bool value) { return value ? "yes" : "no"; }
	}
}
