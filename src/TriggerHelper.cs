/*
 * Relays Unity trigger enter, stay and exit callbacks to public delegates, passing the other
 * collider's GameObject; each call is skipped when no handler is attached.
 */
using UnityEngine;

namespace LD46
{
	public class TriggerHelper : MonoBehaviour
	{
		public delegate void TriggerHelperEvent(GameObject gameObject);
		public TriggerHelperEvent TriggerStay;
		public TriggerHelperEvent TriggerEnter;
		public TriggerHelperEvent TriggerExit;

		void OnTriggerEnter(Collider other)
		{
			if (TriggerEnter != null) TriggerEnter(other.gameObject);
		}

		void OnTriggerStay(Collider other)
		{
			if (TriggerStay != null) TriggerStay(other.gameObject);
		}

		void OnTriggerExit(Collider other)
		{
			if (TriggerExit != null) TriggerExit(other.gameObject);
		}
	}
}
