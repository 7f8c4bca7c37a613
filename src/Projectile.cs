/*
 * Launches a projectile and makes it fall faster than plain physics would. MoveTo clears its
 * motion, rotation and trail at a new spot, then Shoot records the start time, activates it and
 * applies a force. Update raises the timeout event once lifeTime has passed, and FixedUpdate adds
 * a downward pull every physics step.
 */
using UnityEngine;

namespace LD46
{
    public class Projectile : MonoBehaviour
    {
        public delegate void ProjectileEvent(Projectile target);
        public ProjectileEvent OnProjectileTimeout;
        public float lifeTime = 2.0f;
        private float startTime;

        private Rigidbody _rb;
        private TrailRenderer _tr;

        /// <summary>
        /// Looks up the component on first use and reuses it afterwards.
        /// </summary>
        private Rigidbody rb
        {
            get
            {
                if(_rb == null)
                {
                    _rb = GetComponent<Rigidbody>();
                }

                return _rb;
            }
        }

        private TrailRenderer trail
        { 
          get
          {
              if (_tr == null)
              {
                  _tr = GetComponent<TrailRenderer>();
              }

              return _tr;
          }  
        }

        public void MoveTo(Vector3 pos)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
            rb.MovePosition(pos);
            transform.rotation = Quaternion.identity;
            transform.position = pos;
            // Clearing the trail avoids drawing a streak from the old position to the new one.
            trail.Clear();
        }

        public void Shoot(Vector3 force)
        {
            
            startTime = Time.time;
            gameObject.SetActive(true);
            rb.AddForce(force);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            float now = Time.time;
            // This fires on every frame after lifeTime elapses, not just once, until the object is
            // disabled or Shoot resets startTime.
            if(now-startTime > lifeTime)
            {
                if(OnProjectileTimeout!= null)
                {
                    OnProjectileTimeout(this);
                }
            }
        }

        void FixedUpdate()
        {
            Vector3 vel = rb.velocity;
            // Falling objects lose twice as much upward speed per step, so a y velocity of -3
            // becomes -5.45, while +3 becomes 1.775.
            if(vel.y < 0)
            {
                vel.y -= 2.45f;
            } else
            {
                vel.y -= 1.225f;
            }
            rb.velocity = vel;
        }
    }
}
