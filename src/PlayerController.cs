/*
 * Moves a Rigidbody player from the keyboard, with its own gravity, capped and damped sideways
 * speed, and jumps only while grounded. Holding Space or the left mouse button aims: it shows the
 * strength indicator pointed at the cursor and starts slow motion, which steps Time.timeScale
 * down. Releasing fires the static OnPlayerFire with a strength taken from the indicator's length.
 * Trigger callbacks track floor contact and PlatformStateChange clears it. Movement, aiming and
 * time scaling all stop while playing is false.
 */
using UnityEngine;

namespace LD46
{
    public class PlayerController : MonoBehaviour
    {
        public delegate void FireProjectileEvent(Vector3 fromPosition, float strength);
        /// <summary>
        /// Static, so a subscriber receives shots from any player without holding a reference to
        /// one.
        /// </summary>
        public static FireProjectileEvent OnPlayerFire;

        [Header("Movement")]
        public float horizontalStrength = 2f;
        public float maxSpeedSide = 1f;
        public float jumpStrength = 24f;
        [Header("Time Scaling")]
        public float minTimeScale = 0.1f;
        public float maxTimeScale = 1f;
        public float minShootStrength = 36f;
        public float maxShootStrength = 1024;
        [Header("Projectile")]
        public Transform shootPosition;
        public StrengthIndicator strength;
        /// <summary>
        /// Internal target stepped each frame; only its clamped copy is written to Time.timeScale.
        /// </summary>
        float timeScale = 1;
        SlowMoController slowMo;

        Rigidbody rb;
        Collider floorCollider;
        Vector3 acceleration;
        Vector3 velocity;
        bool onFloor;
        bool aiming;
        bool _playing;
        public bool playing
        {
            get { return _playing; }
            set
            {
                _playing = value;
                if (!_playing)
                {
                    // Sleeping the rigidbody freezes the player until a velocity or force wakes
                    // it.
                    rb.Sleep();
                }
            }
        }
        

        public void PlatformStateChange()
        {
            onFloor = false;
        }

        // Start is called before the first frame update
        void Start()
        {
            velocity = Vector3.zero;
            rb = GetComponent<Rigidbody>();
            slowMo = GetComponent<SlowMoController>();
            slowMo.Timeout += HandleSlowMoFinish;
            // Hides the indicator and makes sure slow motion starts inactive.
            AimOff();
        }

        void FixedUpdate()
        {
            if (!playing) return;
            // Velocity is read back each step, so collisions and the jump impulse carry over.
            velocity = rb.velocity;
            acceleration = Vector3.zero;
            if (!onFloor)
            {
                // Extra gravity applies only in the air: 4.9 per step when falling and 2.45 when
                // rising, added straight to velocity without deltaTime.
                if (velocity.y < 0)
                {
                    acceleration.y -= 4.9f;
                }
                else
                {
                    acceleration.y -= 2.45f;
                }
            }
            // Left wins when both directions are held.
            if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                acceleration.x -= horizontalStrength;
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                acceleration.x += horizontalStrength;
            }
            velocity += acceleration;

            // Clamping then damping gives a steady held speed of 0.85 times maxSpeedSide: with
            // strength 2 and cap 1, 0 becomes 2, is clamped to 1, then damped to 0.85. Released,
            // the speed drops 15% per step.
            if (velocity.x > maxSpeedSide) velocity.x = maxSpeedSide;
            else if (velocity.x < -maxSpeedSide) velocity.x = -maxSpeedSide;
            velocity.x *= 0.85f;

            rb.velocity = velocity;
            
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                if (onFloor)
                {
                    Jump();
                }
            }
        }

        void Update()
        {
            if (!playing) return;
            // Release is checked first, so a shot fires even if the press began before playing
            // started.
            if (Input.GetKeyUp(KeyCode.Space) || Input.GetMouseButtonUp(0))
            {
                Fire();
                AimOff();
            }
            else if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                AimOn();
            }

            if (aiming)
            {
                Vector3 mousePosition = Input.mousePosition;
                // Setting z to the camera's distance from z = 0 makes ScreenToWorldPoint return a
                // point on that plane when the camera looks along +z.
                mousePosition.z = -Camera.main.transform.position.z;
                strength.target = Camera.main.ScreenToWorldPoint(mousePosition);
            }

            if (slowMo.IsActive())
            {
                // Steps are per frame: going from 1 down to 0.1 takes 90 frames, and recovery at
                // 0.03 takes about 30.
                if (timeScale > minTimeScale) timeScale -= 0.01f;
            }
            else
            {
                if (timeScale < 1)  timeScale += 0.03f;
            }
            Time.timeScale = Mathf.Clamp(timeScale, minTimeScale, maxTimeScale);
        }

        void AimOn()
        {
            aiming = true;
            strength.gameObject.SetActive(true);
            slowMo.StartSlowMo();
        }
        void AimOff()
        {
            aiming = false;
            strength.gameObject.SetActive(false);
            slowMo.StopSlowMo();
        }

        void Jump()
        {
            onFloor = false;
            velocity = rb.velocity;
            velocity.y = 0;
            rb.velocity = velocity;
            // VelocityChange ignores mass, and zeroing y first gives the same jump height whatever
            // the fall speed.
            rb.AddForce(new Vector3(0, jumpStrength, 0), ForceMode.VelocityChange);
        }

        void Fire()
        {
            if (OnPlayerFire != null)
            {
                // The indicator's length sets the strength between the minimum and the maximum.
                float fireStrength = Mathf.Lerp(minShootStrength, maxShootStrength, strength.GetStrength());
                OnPlayerFire(shootPosition.position, fireStrength);
            }
        }

        void HandleSlowMoFinish()
        {
            
        }

        void OnTriggerStay(Collider other)
        {
            // Any trigger contact counts as floor, not only platforms.
            onFloor = true;
        }

        void OnTriggerExit(Collider other)
        {
            onFloor = false;
        }
    }
}
