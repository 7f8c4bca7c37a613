/*
 * Manages a slow-motion budget of up to maxTime seconds; PlayerController reads IsActive and does
 * the time scaling. StartSlowMo runs a Timer over the remaining budget, which drains as the timer
 * elapses, and the budget refills by recoverySteps each frame while inactive. The indicator
 * material shows the fraction through _Ratio and fades _Alpha in on start and out when the budget
 * is full again. If the timer completes while active, slow motion stops and Timeout is raised.
 */
using UnityEngine;
using DG.Tweening;

namespace LD46
{
    public class SlowMoController : MonoBehaviour
    {
        public delegate void SlowMoEvent();
        public SlowMoEvent Timeout;
        [Header("Settings")]
        public float maxTime = 5f;
        public float recoverySteps = 0.05f;
        [Header("GUI")]
        public MeshRenderer slowMoIndicator;
        Timer timer;
        float timeAvailable;
        float ratioAvailable;
        bool active;

        public bool IsActive()
        {
            return active;
        }

        public void StartSlowMo()
        {
            active = true;
            // The timer runs only as long as the budget left, so starting with 2 of 5 seconds ends
            // after 2 seconds.
            timer.StartTimer(timeAvailable);
            slowMoIndicator.material.DOFloat(1f, "_Alpha", 0.15f).SetEase(Ease.OutQuad);
        }

        public void StopSlowMo()
        {
            active = false;
        }

        // Start is called before the first frame update
        void Start()
        {
            timer = GetComponent<Timer>();
            // Unscaled time measures the budget in real seconds even while Time.timeScale is
            // lowered.
            timer.UseScaledTime = false;
            timer.TimerComplete += HandleTimerComplete;
            timeAvailable = maxTime;
            ratioAvailable = 1f;
            slowMoIndicator.material.DOFloat(0f, "_Alpha", 0.01f);
        }

        // Update is called once per frame
        void Update()
        {
            if (!active && timeAvailable < maxTime)
            {
                // The refill is per frame: at 0.05 it takes 100 frames to go from 0 to 5.
                timeAvailable += recoverySteps;
                if (timeAvailable >= maxTime)
                {
                    timeAvailable = maxTime;
                    slowMoIndicator.material.DOFloat(0f, "_Alpha", 0.15f).SetEase(Ease.OutQuad);
                }
                ratioAvailable = timeAvailable / maxTime;
            }
            else if (active)
            {
                // While active, the budget is the timer's length minus its elapsed time.
                timeAvailable = timer.timerLength - timer.elapsed;
                ratioAvailable = timeAvailable / maxTime;
            }
            slowMoIndicator.material.SetFloat("_Ratio", ratioAvailable);
        }
        
        void HandleTimerComplete()
        {
            // A timer left running from an earlier aim is ignored once slow motion has stopped.
            if (!active) return;
            StopSlowMo();
            if (Timeout != null) Timeout();
        }
    }
}
