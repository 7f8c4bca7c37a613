/*
 * Drives the title, level-select and game screens, showing only one at a time, and masks each
 * switch with a whiteout CanvasGroup faded by DOTween. SwapScreen fades the whiteout in, switches
 * the active screen, then fades it out and deactivates it. Level clicks arrive through
 * LevelButton's static ButtonClick, subscribed in Start, and outward requests leave through the
 * LevelSelect, TrialSelect and LevelCanStart delegates. Level counts and times are passed on to
 * the LevelScreen component on the level screen object.
 */
using System.Globalization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LD46
{
	public class InterfaceController : MonoBehaviour
	{
		public delegate void InterfaceEvent(int level);

		public InterfaceEvent LevelSelect;
		public InterfaceEvent TrialSelect;
		public InterfaceEvent LevelCanStart;

		//Screens
		public CanvasGroup titleScreen;
		public CanvasGroup levelScreen;
		public CanvasGroup gameScreen;

		//Whiteout
		public CanvasGroup whiteout;

		//Game Overlay
		public TextMeshProUGUI secs;
		public TextMeshProUGUI millis;
		public TextMeshProUGUI newRecord;

		public void SetTime(float elapsed)
		{
			// Splits the float's invariant string at '.', e.g. 5.25 gives "05" and "250", and 7
			// gives "07" and "000".
			string[] split = elapsed.ToString(CultureInfo.InvariantCulture).Split('.');
			string secondsString = split[0];
			while (secondsString.Length < 2) secondsString = "0" + secondsString;

			string millis;
			if (split.Length > 1)
			{
				millis = split[1];
				//Strip extra millis
				if (millis.Length > 3) millis = millis.Substring(0, 3);
				//Pad
				while (millis.Length < 3) millis += "0";
			}
			else
				millis = "000";

			secs.text = secondsString;
			this.millis.text = millis;
		}

		/// <summary>
		/// The whiteout is expected to start opaque; it fades out over half a second and is then
		/// deactivated.
		/// </summary>
		void Start()
		{
			EnableScreen(titleScreen);
			LevelButton.ButtonClick += HandleLevelSelect;
			whiteout.DOFade(0f, .5f).SetEase(Ease.OutQuad).OnComplete(DisableWhiteout);
		}

		void Update()
		{

		}

		void DisableWhiteout()
		{
			whiteout.gameObject.SetActive(false);
		}

		/// <summary>
		/// onShown runs only after the fade-out ends, just before the whiteout is deactivated.
		/// </summary>
		void SwapScreen(CanvasGroup screen, TweenCallback onShown = null)
		{
			whiteout.gameObject.SetActive(true);
			whiteout.DOFade(1f, .3f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				EnableScreen(screen);
				whiteout.DOFade(0f, .5f).SetEase(Ease.OutQuad).OnComplete(() => { if (onShown != null) onShown(); DisableWhiteout(); });
			});
		}
		/// <summary>
		/// Passing a group that is none of the three screens deactivates all of them.
		/// </summary>
		void EnableScreen(CanvasGroup screen)
		{
			titleScreen.gameObject.SetActive(screen == titleScreen);
			levelScreen.gameObject.SetActive(screen == levelScreen);
			gameScreen.gameObject.SetActive(screen == gameScreen);
		}

		#region Screen Switching

		public void TitleStart()
		{
			SwapScreen(levelScreen);
		}

		/// <summary>
		/// Hides the record notice and raises TrialSelect with 0 directly, without any screen
		/// transition.
		/// </summary>
		public void ChallengeStart()
		{
			newRecord.gameObject.SetActive(false);
			TrialSelect(0);
		}

		public void ShowNewRecord()
		{
			newRecord.gameObject.SetActive(true);
		}

		public void StartLevel()
		{
			// LevelCanStart fires once the swap's fade-out completes.
			SwapScreen(gameScreen, () => LevelCanStart(0));
		}
		/// <summary>
		/// With a nonzero delay, a fade to zero lasting delay seconds runs first, and the swap
		/// starts when it completes.
		/// </summary>
		public void ShowLevels(float delay = 0f)
		{
			if (delay == 0f)
			{
				SwapScreen(levelScreen);
				return;
			}


			whiteout.DOFade(0f, delay).OnComplete(() => { SwapScreen(levelScreen); });
		}
		#endregion

		#region Level Methods
		/// <summary>
		/// Unlike SwapScreen, this stops at full whiteout: the game screen is enabled and
		/// LevelSelect fires while covered, and the whiteout is left opaque and active.
		/// </summary>
		void HandleLevelSelect(int id)
		{
			// Clears the overlay clock to "00" and "000" before the new level starts.
			SetTime(0f);

			whiteout.gameObject.SetActive(true);
			whiteout.DOFade(1f, .3f).SetEase(Ease.OutQuad).OnComplete(() =>
			{
				EnableScreen(gameScreen);
				newRecord.gameObject.SetActive(false);
				LevelSelect(id);
			});
		}

		public void SetLevels(int levelCount)
		{
			LevelScreen screen = levelScreen.GetComponent<LevelScreen>();
			screen.CreateButtons(levelCount);
		}

		public void SetLevelTimes(float[] times)
		{
			LevelScreen screen = levelScreen.GetComponent<LevelScreen>();
			screen.SetLevelTimes(times);
		}

		public void SetTrialTimes(float[] times)
		{
			LevelScreen screen = levelScreen.GetComponent<LevelScreen>();
			screen.SetTrialTimes(times);
		}

		#endregion Level Methods
	}
}
