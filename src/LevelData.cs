/*
 * Serializable record of a level's game type, id and time.
 */
using UnityEngine;

namespace LD46
{
	public enum GameType
	{
		Trial,
		Challenge
	}
	[System.Serializable]
	public struct LevelData
	{
		public GameType gameType;
		public int id;
		public float time;
	}
}
