using TMPro;
using UnityEngine;

namespace LD46.Example
{
	/// <summary>
	/// The host's part: builds in code the scene that Unity would load, with the game's own
	/// scripts wired as the scene would wire them. Nothing is drawn.
	/// </summary>
	public class Scene
	{
		public InterfaceController ui;
		public GameController game;
		public LevelScreen levelScreen;

		public static Scene Build()
		{
			Scene scene = new Scene();
			// 1280 x 720 pixels, about 62 pixels a unit; the middle of the screen is (0, 0).
			Make<Camera>("Main Camera", null, 0f, 0f).transform.localPosition = new Vector3(0f, 0f, -10f);

			Transform canvas = new GameObject("Canvas").transform;
			InterfaceController ui = scene.ui = Make<InterfaceController>("Interface", canvas, 0f, 0f);
			ui.titleScreen = Make<CanvasGroup>("Title", canvas, 0f, 0f);
			ui.levelScreen = Make<CanvasGroup>("Levels", canvas, 0f, 0f);
			ui.gameScreen = Make<CanvasGroup>("Game", canvas, 0f, 0f);
			ui.whiteout = Make<CanvasGroup>("Whiteout", canvas, 0f, 0f);
			ui.secs = Make<TextMeshProUGUI>("Secs", ui.gameScreen.transform, 0f, 0f);
			ui.millis = Make<TextMeshProUGUI>("Millis", ui.gameScreen.transform, 0f, 0f);
			ui.newRecord = Make<TextMeshProUGUI>("New record", ui.gameScreen.transform, 0f, 0f);
			ui.newRecord.text = "NEW RECORD";
			ui.newRecord.gameObject.SetActive(false);

			LevelScreen levels = scene.levelScreen = ui.levelScreen.gameObject.AddComponent<LevelScreen>();
			levels.buttonTarget = Make<Transform>("Buttons", ui.levelScreen.transform, 0f, 0f).gameObject;
			levels.trialTimes = Make<TextMeshProUGUI>("Trial times", ui.levelScreen.transform, 0f, 0f);
			LevelButton button = Make<LevelButton>("Level button", null, 0f, 0f);
			button.label = Make<TextMeshProUGUI>("Label", button.transform, 0f, 0f);
			button.timeLabel = Make<TextMeshProUGUI>("Time", button.transform, 0f, 0f);
			Engine.MakePrefab(button.gameObject);
			levels.buttonPrefab = button.gameObject;

			Projectile projectile = Make<Projectile>("Projectile", null, 0f, 0f);
			projectile.gameObject.AddComponent<Rigidbody>();
			projectile.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
			projectile.gameObject.AddComponent<TrailRenderer>();
			Engine.MakePrefab(projectile.gameObject);

			scene.game = Make<GameController>("Game Controller", null, 0f, 0f);
			scene.game.gameObject.AddComponent<SaveData>();
			scene.game.interfaceController = ui;
			scene.game.levelPrefabs = new[] { LevelOne(projectile), LevelTwo(projectile) };
			return scene;
		}

		/// <summary>A floor from wall to wall: walk right to the exit.</summary>
		static GameObject LevelOne(Projectile projectile)
		{
			LevelController level = Level("Level 01", projectile, -7f);
			level.walls = Box("Floor", level.transform, 0f, -4.5f, 18f, 1f);
			return level.gameObject;
		}

		/// <summary>
		/// A gap in the floor that the red platform bridges while a red Hold button is pressed: the
		/// one over the gap, or the one beyond it for the way back; behind the player a blue Switch
		/// button, and its ledge.
		/// </summary>
		static GameObject LevelTwo(Projectile projectile)
		{
			LevelController level = Level("Level 02", projectile, -4f);
			// Deep floors and a wide ground under them, so the pit has walls and a fall lands on its bottom.
			level.walls = Box("Left floor", level.transform, -5.5f, -6f, 7f, 4f);
			Box("Right floor", level.transform, 5.5f, -6f, 7f, 4f);
			Box("Ground", level.transform, 0f, -10f, 18f, 4f);
			level.redButtons = new[]
			{
				Button(level.transform, ToggleType.Red, ToggleButtonType.Hold, 1.2f, -2.5f),
				Button(level.transform, ToggleType.Red, ToggleButtonType.Hold, 4f, -1.5f)
			};
			level.redToggles = new[] { Platform(level.transform, 0f, -4.5f, 4f, 1f) };
			level.blueButtons = new[] { Button(level.transform, ToggleType.Blue, ToggleButtonType.Switch, -7f, -1.2f) };
			level.blueToggles = new[] { Platform(level.transform, 5.5f, -2f, 2f, 0.3f) };
			return level.gameObject;
		}

		/// <summary>A level prefab with its walls, the player on the left and the exit at the right.</summary>
		static LevelController Level(string name, Projectile projectile, float playerX)
		{
			LevelController level = Make<LevelController>(name, null, 0f, 0f);
			level.gameObject.AddComponent<ProjectileManager>().ProjectilePrefab = projectile;
			level.redToggles = level.greenToggles = level.yellowToggles = level.blueToggles = new TogglePlatform[0];
			level.redButtons = level.greenButtons = level.yellowButtons = level.blueButtons = new ToggleButton[0];
			Box("Left wall", level.transform, -9.5f, 0f, 1f, 12f);
			Box("Right wall", level.transform, 9.5f, 0f, 1f, 12f);

			PlayerController player = level.player = Make<PlayerController>("Player", level.transform, playerX, -3.5f);
			player.maxSpeedSide = 6f;
			player.gameObject.AddComponent<SlowMoController>().slowMoIndicator = player.gameObject.AddComponent<MeshRenderer>();
			player.gameObject.AddComponent<Timer>();
			player.gameObject.AddComponent<Rigidbody>();
			player.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 1f);
			BoxCollider feet = Make<BoxCollider>("Feet", player.transform, 0f, -0.5f);
			feet.size = new Vector3(0.6f, 0.2f, 1f);
			feet.isTrigger = true;
			player.shootPosition = Make<Transform>("Shoot point", player.transform, 0f, 0.8f);
			player.strength = Make<StrengthIndicator>("Strength indicator", player.transform, 0f, 0f);
			player.strength.quad = player.strength.gameObject;

			level.levelExit = Make<LevelExit>("Exit", level.transform, 7f, -3.5f);
			Make<BoxCollider>("Exit trigger", level.levelExit.transform, 0f, 0f).isTrigger = true;
			level.levelExit.GetComponentInChildren<BoxCollider>().gameObject.AddComponent<TriggerHelper>();
			Engine.MakePrefab(level.gameObject);
			return level;
		}

		static ToggleButton Button(Transform parent, ToggleType colour, ToggleButtonType type, float x, float y)
		{
			ToggleButton button = Make<ToggleButton>(colour + " " + type + " button", parent, x, y);
			button.toggleType = colour;
			button.buttonType = type;
			button.gameObject.AddComponent<Timer>();
			button.timerRenderer = button.gameObject.AddComponent<MeshRenderer>();
			Make<Animator>("Model", button.transform, 0f, 0f);
			BoxCollider hit = Make<BoxCollider>("Hit area", button.transform, 0f, 0f);
			hit.size = new Vector3(0.6f, 0.6f, 1f);
			hit.gameObject.AddComponent<CollisionHelper>();
			return button;
		}

		static TogglePlatform Platform(Transform parent, float x, float y, float width, float height)
		{
			TogglePlatform platform = Make<TogglePlatform>("Platform", parent, x, y);
			platform.material = new Material();
			platform.gameObject.AddComponent<MeshRenderer>();
			platform.gameObject.AddComponent<MeshCollider>().size = new Vector3(width, height, 1f);
			return platform;
		}

		static MeshCollider Box(string name, Transform parent, float x, float y, float width, float height)
		{
			MeshCollider box = Make<MeshCollider>(name, parent, x, y);
			box.size = new Vector3(width, height, 1f);
			return box;
		}

		/// <summary>A new object at a local position with a component of type T (its own Transform for T = Transform).</summary>
		static T Make<T>(string name, Transform parent, float x, float y) where T : Component, new()
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}
	}
}
