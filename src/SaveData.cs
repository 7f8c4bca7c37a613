/*
 * Keeps each level's best challenge time and latest trial time in arrays backed by the PlayerPrefs
 * keys "level_" and "trial_" plus the index, where -1 means no time. Init must run before any
 * other call: it sizes the arrays to the level count and loads the stored values.
 */
using UnityEngine;

namespace LD46
{
    public class SaveData : MonoBehaviour
    {
        LevelData[] levelTimes;
        LevelData[] trialTimes;


        [ContextMenu("ResetData")]
        void ResetData()
        {
            for (int i = 0; i < levelTimes.Length; i++)
            {
                // Available from the inspector's context menu; it writes -1 only to PlayerPrefs,
                // and the arrays keep their values until the next Init.
                PlayerPrefs.SetFloat("level_" + i, -1);
                PlayerPrefs.SetFloat("trial_" + i, -1);
            }
        }

        public void SaveTrialTime(int id, float time)
        {
            // Overwritten whether or not the new time is better.
            trialTimes[id].time = time;
            PlayerPrefs.SetFloat("trial_" + id, time);
        }

        public bool SaveLevelTime(int id, float time)
        {
            float prevTime = levelTimes[id].time;

            Debug.Log(prevTime + " : " + time);

            // A previous -1 with a new 42.5 saves and returns true; a previous 40 with a new 42.5
            // returns false.
            if (time < prevTime || prevTime < 0)
            {
                levelTimes[id].time = time;
                PlayerPrefs.SetFloat("level_" + id, time);
                return true;
            }
            return false;
        }

        public void Init(int levelCount)
        {
            levelTimes = new LevelData[levelCount];
            trialTimes = new LevelData[levelCount];
            for (int i = 0; i < levelCount; i++)
            {
                float prevTime = PlayerPrefs.GetFloat("level_" + i, -1);
                float prevTrialTime = PlayerPrefs.GetFloat("trial_" + i, -1);

                levelTimes[i] = new LevelData();
                levelTimes[i].id = i;
                levelTimes[i].gameType = GameType.Challenge;
                levelTimes[i].time = prevTime;

                trialTimes[i] = new LevelData();
                trialTimes[i].id = i;
                trialTimes[i].gameType = GameType.Challenge;
                trialTimes[i].time = prevTrialTime;
            }
        }
        public float[] GetLevelTimes()
        {
            float[] times = new float[levelTimes.Length];
            foreach (LevelData ld in levelTimes)
            {
                // Init sets id to the array position, so the output follows level order.
                times[ld.id] = ld.time;
            }
            return times;
        }
        public float[] GetTrialTimes()
        {
            float[] times = new float[trialTimes.Length];
            foreach (LevelData ld in trialTimes)
            {
                times[ld.id] = ld.time;
            }
            return times;
        }
    }
}
