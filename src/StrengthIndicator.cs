/*
 * Stretches and rotates this object each frame so it points from its position toward target, with
 * its length clamped to min..max. GetStrength reports that length as a 0..1 fraction.
 */
using UnityEngine;
using LD46;

namespace LD46
{
    public class StrengthIndicator : MonoBehaviour
    {
        public GameObject quad;
        [HideInInspector]
        public Vector3 target;
        public float max = 10;
        public float min = 0.5f;

        float quadLength;

        // Update is called once per frame
        void Update()
        {
            Vector3 diff = transform.position - target;
            quadLength = diff.magnitude;
            // With min 0.5 and max 10, a distance of 5.25 gives a strength of (5.25 - 0.5) / 9.5 =
            // 0.5.
            quadLength = Mathf.Clamp(diff.magnitude, min, max);

            Vector3 scale = new Vector3(1, quadLength, 1);
            transform.localScale = scale;

            // diff points from target to the indicator, and adding 90 turns the local up axis to
            // face the target.
            float ang = Mathf.Rad2Deg * Mathf.Atan2(diff.y, diff.x) + 90;
            transform.rotation = Quaternion.Euler(0f, 0f, ang);
        }

        public float GetStrength()
        {
            return (quadLength - min) / (max - min);
        }
    }
}
