/*
 * Runs one level instance by linking each coloured group of buttons to the platforms of the same
 * colour. It announces readiness from Start and reports completion once, when its own player
 * enters the exit. The platforms of a colour turn on as soon as any button of that colour is
 * pressed. They turn off only when a reset leaves no button of that colour pressed. Every platform
 * change makes the player re-check floor contact, and OnDestroy removes the player, the exit and
 * the buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LD46
{
    /// <summary>
    /// Ensures a ProjectileManager on the same object, which pools projectiles for this level.
    /// </summary>
    [RequireComponent(typeof(ProjectileManager))]
    public class LevelController : MonoBehaviour
    {
        public delegate void LevelControllerEvent();
        /// <summary>
        /// Raised once at the end of Start; GameController subscribes to both events right after
        /// instantiating the prefab.
        /// </summary>
        public LevelControllerEvent LevelReady;
        public LevelControllerEvent LevelComplete;
        public PlayerController player;
        public LevelExit levelExit;
        public MeshCollider walls;
        public TogglePlatform[] redToggles;
        public TogglePlatform[] greenToggles;
        public TogglePlatform[] yellowToggles;
        public TogglePlatform[] blueToggles;
        public ToggleButton[] redButtons;
        public ToggleButton[] greenButtons;
        public ToggleButton[] yellowButtons;
        public ToggleButton[] blueButtons;
        /// <summary>
        /// Keeps LevelComplete from firing again if the player re-enters the exit.
        /// </summary>
        bool levelFinished;

        public void StartLevel()
        {
            // Enables the player's movement, aiming and time scaling; GameController calls this
            // when the interface allows play.
            player.playing = true;
        }

        // Start is called before the first frame update
        void Start()
        {
            // All colours share the same two handlers because each button passes its own
            // toggleType.
            foreach (ToggleButton tb in redButtons)
            {
                tb.OnButtonPress += HandleButtonPress;
                tb.OnButtonReset += HandleButtonReset;
            }
            foreach (ToggleButton tb in greenButtons)
            {
                tb.OnButtonPress += HandleButtonPress;
                tb.OnButtonReset += HandleButtonReset;
            }
            foreach (ToggleButton tb in yellowButtons)
            {
                tb.OnButtonPress += HandleButtonPress;
                tb.OnButtonReset += HandleButtonReset;
            }
            foreach (ToggleButton tb in blueButtons)
            {
                tb.OnButtonPress += HandleButtonPress;
                tb.OnButtonReset += HandleButtonReset;
            }

            levelExit.PlayerEntered += HandlePlayerExit;

            // Raised last, so listeners run only after the buttons and exit are wired.
            if (LevelReady != null) LevelReady();
        }

        void OnDestroy()
        {
            levelExit.PlayerEntered -= HandlePlayerExit;

            // Removing the controller also removes these referenced objects, so nothing from the
            // level stays behind.
            Destroy(player.gameObject);
            Destroy(levelExit.gameObject);

            foreach (ToggleButton tb in redButtons) Destroy(tb.gameObject);
            foreach (ToggleButton tb in greenButtons) Destroy(tb.gameObject);
            foreach (ToggleButton tb in yellowButtons) Destroy(tb.gameObject);
            foreach (ToggleButton tb in blueButtons) Destroy(tb.gameObject);
        }

        void HandlePlayerExit(PlayerController player)
        {
            // LevelExit passes null when the entering object has no PlayerController, so both null
            // and foreign players are ignored here.
            if (player != this.player) return;
            if (levelFinished) return;
            player.playing = false;

            levelFinished = true;
            if (LevelComplete != null) LevelComplete();
        }

        void HandleButtonPress(ToggleType toggleType)
        {
            // Any single press enables the colour, even when another button of that colour is
            // already pressed.
            EnableToggles(toggleType);
        }

        void HandleButtonReset(ToggleType toggleType)
        {
            // The resetting button has already cleared its pressed flag, so with two red buttons
            // pressed and one timing out the count is 1 and the red platforms stay on.
            if (AllButtonsInactive(toggleType))
            {
                DisableToggles(toggleType);
            }
        }

        bool AllButtonsInactive(ToggleType toggleType)
        {
            ToggleButton[] buttons = GetButtons(toggleType);
            int count = 0;
            foreach (ToggleButton tb in buttons)
            {
                if (tb.pressed) count++;
            }
            return count == 0;
        }

        public void DisableToggles(ToggleType toggleType = ToggleType.Red)
        {
            foreach (TogglePlatform platform in GetPlatforms(toggleType))
            {
                platform.SetState(false);
            }
            // Clearing the floor flag makes the player start falling if a platform vanished under
            // it; OnTriggerStay sets the flag again if contact remains.
            player.PlatformStateChange();
        }
        public void EnableToggles(ToggleType toggleType = ToggleType.Red)
        {
            foreach (TogglePlatform platform in GetPlatforms(toggleType))
            {
                platform.SetState(true);
            }
            player.PlatformStateChange();
        }

        TogglePlatform[] GetPlatforms(ToggleType toggleType)
        {
            if (toggleType == ToggleType.Red) return redToggles;
            if (toggleType == ToggleType.Green) return greenToggles;
            if (toggleType == ToggleType.Yellow) return yellowToggles;
            if (toggleType == ToggleType.Blue) return blueToggles;
            // An unknown type yields empty arrays, so the loops do nothing.
            return new TogglePlatform[0];
        }

        ToggleButton[] GetButtons(ToggleType toggleType)
        {
            if (toggleType == ToggleType.Red) return redButtons;
            if (toggleType == ToggleType.Green) return greenButtons;
            if (toggleType == ToggleType.Yellow) return yellowButtons;
            if (toggleType == ToggleType.Blue) return blueButtons;
            return new ToggleButton[0];
        }
    }
}
