/*
 * Declares two toggle button behaviours and four toggle colours.
 */
using UnityEngine;

namespace LD46
{
	public enum ToggleButtonType
	{
		Hold,
		Switch
	}

	public enum ToggleType
	{
		Red,
		Green,
		Blue,
		Yellow
	}
}
