/*
 * Shows one level's label and best time. Clicking raises the static ButtonClick with this button's
 * id, so every instance shares the same subscribers.
 */
using TMPro;
using UnityEngine;

namespace LD46
{
	public class LevelButton : MonoBehaviour
	{
		public delegate void LevelButtonEvent(int id);
		public static LevelButtonEvent ButtonClick;

		public TextMeshProUGUI label;
		public TextMeshProUGUI timeLabel;
		public int id;

		public void SetButton(string label, int id)
		{
			this.label.text = label;
			this.id = id;
		}

		public void SetTime(float time)
		{
			Debug.Log("SET TIME - " + time);
			// Negative times show the "--.--" placeholder instead of a formatted value.
			if (time < 0)
			{
				timeLabel.text = "--.--";
				return;
			}
			timeLabel.text = LevelScreen.GetTimeString(time);
		}

		public void Click()
		{
			ButtonClick(id);
		}
	}
}
