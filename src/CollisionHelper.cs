/*
 * Relays Unity's collision enter, stay and exit callbacks to public parameterless delegates so
 * other scripts can react; the Collision argument is dropped, and each call is skipped when no
 * handler is attached.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace LD46
{
	public class CollisionHelper : MonoBehaviour
	{
		public delegate void CollisionHelperEvent();
		public CollisionHelperEvent CollisionStay;
		public CollisionHelperEvent CollisionEnter;
		public CollisionHelperEvent CollisionExit;

		void OnCollisionEnter(Collision collision)
		{
			if (CollisionEnter != null) CollisionEnter();
		}

		void OnCollisionStay(Collision collision)
		{
			if (CollisionStay != null) CollisionStay();
		}

		void OnCollisionExit(Collision collision)
		{
			if (CollisionExit != null) CollisionExit();
		}
	}
}
