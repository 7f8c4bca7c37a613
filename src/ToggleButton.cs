/*
 * A button driven by collisions from a child CollisionHelper. A Hold button starts or restarts a
 * countdown of timeout seconds on each hit and raises OnButtonPress only on the first hit. When
 * the countdown completes it releases and raises OnButtonReset, and the timer ratio is shown
 * through _Ratio. A Switch button flips state on each hit, raises the matching event and sets
 * _Ratio to 1 or 0. Animator triggers follow the state.
 */
using UnityEngine;

namespace LD46
{
    public class ToggleButton : MonoBehaviour
    {
        public delegate void ToggleButtonEvent(ToggleType toggleType);
        public ToggleButtonEvent OnButtonPress;
        public ToggleButtonEvent OnButtonReset;
        public ToggleType toggleType;
        public ToggleButtonType buttonType;
        [Range(1, 10)]
        public int timeout = 5;
        public MeshRenderer timerRenderer;
        public bool flipTimer;
        CollisionHelper collision;
        Animator animator;
        Timer timer;
        bool _pressed;
        public bool pressed
        {
            get { return _pressed; }
        }

        // Start is called before the first frame update
        void Start()
        {
            animator = GetComponentInChildren<Animator>();
            collision = GetComponentInChildren<CollisionHelper>();
            collision.CollisionEnter += HandleCollisionEnter;
            timer = GetComponent<Timer>();
            // Only the Hold branch starts the timer in this class.
            timer.TimerComplete += HandleTimerComplete;
            if (buttonType == ToggleButtonType.Hold)
            {
                timerRenderer.materials[0].SetFloat("_Ratio", 0);
            }
            else
            {
                timerRenderer.materials[0].SetFloat("_Ratio", 0);
            }
            if (flipTimer)
            {
                // The flag is only ever set to 1 here.
                timerRenderer.materials[0].SetInt("_FlipTimer", 1);
            }
        }

        void Update()
        {
            if (buttonType == ToggleButtonType.Hold)
            {
                timerRenderer.materials[0].SetFloat("_Ratio", timer.ratio);
            }
        }

        void OnDestroy()
        {
            collision.CollisionEnter -= HandleCollisionEnter;
        }

        void HandleTimerComplete()
        {
            // Cleared before OnButtonReset so the level's AllButtonsInactive counts this button as
            // released.
            _pressed = false;
            TriggerReset();
            if (OnButtonReset != null) OnButtonReset(toggleType);
        }

        void HandleCollisionEnter()
        {
            if (buttonType == ToggleButtonType.Hold)
            {
                // Each hit restarts the countdown and extends the hold, but the press event fires
                // only on the first hit.
                timer.StartTimer(timeout);
                if (!_pressed)
                {
                    TriggerPress();
                    _pressed = true;
                    if (OnButtonPress != null) OnButtonPress(toggleType);
                }
            }
            else if (buttonType == ToggleButtonType.Switch)
            {
                _pressed = !_pressed;
                if (_pressed)
                {
                    TriggerPress();
                    timerRenderer.materials[0].SetFloat("_Ratio", 1f);
                    if (OnButtonPress != null) OnButtonPress(toggleType);
                }
                else
                {
                    TriggerReset();
                    timerRenderer.materials[0].SetFloat("_Ratio", 0f);
                    if (OnButtonReset != null) OnButtonReset(toggleType);
                }
            }
        }

        void TriggerPress()
        {
            animator.SetTrigger("ButtonPress");
            // Clearing the opposite trigger keeps a stale one from playing the reverse animation
            // later.
            animator.ResetTrigger("ButtonReset");
        }
        void TriggerReset()
        {
            animator.ResetTrigger("ButtonPress");
            animator.SetTrigger("ButtonReset");
        }
    }
}
