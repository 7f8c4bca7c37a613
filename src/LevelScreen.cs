/*
 * Builds the level buttons and shows their times, plus a trial summary listing each time and their
 * total. CreateButtons must run before SetLevelTimes, which reads the buttons array it fills.
 */
using System.Globalization;
using TMPro;
using UnityEngine;

namespace LD46
{
	public class LevelScreen : MonoBehaviour
	{
		public GameObject buttonPrefab;
		public GameObject buttonTarget;

		public TextMeshProUGUI trialTimes;

		LevelButton[] buttons;

		/// <summary>
		/// Formats with invariant culture, e.g. 3.14159 gives "03.141", and 12 gives "12.000".
		/// </summary>
		public static string GetTimeString(float time)
		{
			string[] split = time.ToString(CultureInfo.InvariantCulture).Split('.');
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

			return secondsString + "." + millis;
		}

		public void SetLevelTimes(float[] times)
		{
			foreach (LevelButton button in buttons)
			{
				// Times are indexed by button id, so the array needs at least as many entries as
				// buttons.
				button.SetTime(times[button.id]);
			}
		}

		/// <summary>
		/// For {12.5, 30} the text is "0 : 12.500", "1 : 30.000", a rule, then "TOTAL : 42.500".
		/// "No Data" appears only when the sum is negative.
		/// </summary>
		public void SetTrialTimes(float[] times)
		{
			string result = "";
			float total = 0f;
			for (int i = 0; i < times.Length; i++)
			{
				result += i + " : " + GetTimeString(times[i]) + "\n";
				total += times[i];
			}
			result += "--------------\n";
			result += "TOTAL : " + GetTimeString(total);

			if (total < 0)
			{
				trialTimes.text = "No Data";
				return;
			}
			trialTimes.text = result;
		}

		public void CreateButtons(int buttonCount)
		{
			buttons = new LevelButton[buttonCount];

			for (int i = 0; i < buttonCount; i++)
			{
				LevelButton button = GameObject.Instantiate(buttonPrefab).GetComponent<LevelButton>();
				// Labels are one-based and padded ("01"), while ids stay zero-based.
				string label = GetLevelString(i + 1);
				button.SetButton(label, i);
				// Passing false keeps the prefab's local layout under the new parent.
				button.transform.SetParent(buttonTarget.transform, false);
				buttons[i] = button;
			}
		}

		string GetLevelString(int id)
		{
			string str = id.ToString();
			while (str.Length < 2) str = "0" + str;
			return str;
		}
	}
}
