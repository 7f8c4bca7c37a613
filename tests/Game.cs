using System;
using System.IO;
using System.Linq;
using LD46;
using LD46.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LD46.Tests
{
	/// <summary>A fresh start of the example's scene, played by the example's own commands.</summary>
	public class Game
	{
		public readonly Scene scene;
		public readonly string prefs;
		readonly StringWriter output = new StringWriter();
		readonly Commands commands;

		public Game(string prefs = null)
		{
			Engine.Reset();
			LevelButton.ButtonClick = null;
			PlayerController.OnPlayerFire = null;
			PlayerPrefs.path = this.prefs = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
			scene = Scene.Build();
			commands = new Commands(scene, output);
			Engine.Frame(1f / 60f);
		}

		public LevelController Level { get { return UnityEngine.Object.FindObjectsOfType<LevelController>().FirstOrDefault(); } }
		public Projectile[] InFlight { get { return UnityEngine.Object.FindObjectsOfType<Projectile>(); } }

		/// <summary>Runs the commands; returns what they printed.</summary>
		public string Do(params string[] lines)
		{
			output.GetStringBuilder().Clear();
			foreach (string line in lines) commands.Run(line);
			return output.ToString();
		}

		/// <summary>From the title to the level with that label, playing.</summary>
		public void Play(string label)
		{
			Do("click start", "wait 1", "click level " + label, "wait 1.5");
		}

		/// <summary>Aims at the pointer (screen pixels) and releases.</summary>
		public void Shoot(string pointer)
		{
			Do("mouse " + pointer, "key Space down", "wait 0.1", "key Space up", "wait 0.1");
		}

		/// <summary>Walks right until the level is finished.</summary>
		public void WalkToExit()
		{
			Do("key D down");
			for (int i = 0; i < 600 && Level.player.playing; i++) Engine.Frame(1f / 60f);
			Do("key D up");
			Assert.False(Level.player.playing);
		}

		/// <summary>Level 02 from where the player stands: the red Hold button shot, then over the bridge.</summary>
		public void FinishLevelTwo()
		{
			Shoot("920 600");
			WalkToExit();
		}
	}
}
