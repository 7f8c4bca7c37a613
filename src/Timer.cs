using UnityEngine;

namespace LD46
{
	/// <summary>
	/// Counts from a start time read from Time.time or Time.unscaledTime, updating elapsed each
	/// frame and firing TimerComplete once when the length is reached.
	/// </summary>
	public class Timer : MonoBehaviour
	{
		public delegate void TimerEvent();
		public TimerEvent TimerComplete;

		public bool UseScaledTime = true;
		bool active;
		float startTime;

		public float timerLength;
		public float elapsed { get { return elapsedTime; } }
		float elapsedTime;

		/// <summary>
		/// Fraction remaining: length 4 with 1 elapsed gives 0.75; zero length gives 0.
		/// </summary>
		public float ratio { get { return timerLength == 0 ? 0f : (timerLength - elapsedTime) / timerLength; } }

		public void StartTimer(float length)
		{
			// elapsed keeps its previous value until the next Update.
			timerLength = length;
			startTime = UseScaledTime ? Time.time : Time.unscaledTime;
			active = true;
		}

		void Complete()
		{
			active = false;
			if (TimerComplete != null)
				TimerComplete();
		}

		void Update()
		{
			if (active)
			{
				float current = UseScaledTime ? Time.time : Time.unscaledTime;
				elapsedTime = current - startTime;
				if (elapsedTime >= timerLength)
				{
					// Clamped so elapsed never exceeds the length.
					elapsedTime = timerLength;
					Complete();
				}
			}
		}
	}
}
