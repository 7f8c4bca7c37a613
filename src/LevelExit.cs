/*
 * Relays trigger entries reported by a child TriggerHelper as PlayerEntered events that carry the
 * entering object's PlayerController.
 */
using UnityEngine;

namespace LD46
{
    public class LevelExit : MonoBehaviour
    {
        public delegate void LevelExitEvent(PlayerController player);
        public LevelExitEvent PlayerEntered;
        TriggerHelper _th;
        TriggerHelper th
        {
            get
            {
                // Looked up lazily and cached, so Start and OnDestroy use the same helper.
                if (_th == null) _th = GetComponentInChildren<TriggerHelper>();
                return _th;
            }
        }

        void Start()
        {
            th.TriggerEnter += OnPlayerEnter;
        }

        void OnDestroy()
        {
            th.TriggerEnter -= OnPlayerEnter;
        }

        void OnPlayerEnter(GameObject gameObject)
        {
            // This is null when the entering object has no PlayerController; listeners must handle
            // that case.
            PlayerController player = gameObject.GetComponent<PlayerController>();
            if (PlayerEntered != null) PlayerEntered(player);
        }
    }
}
