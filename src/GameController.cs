/*
 * Runs the play session: loads saved times into the interface, builds a level when the interface
 * reports a selection, and times play from the interface's start signal until the level reports
 * completion. Control flows from LevelSelect or TrialSelect, which set the index and mode, to the
 * InstantiateLevel coroutine, which unloads any previous level first. The level's LevelReady calls
 * interfaceController.StartLevel, and the interface's LevelCanStart then starts the clock. On
 * LevelComplete the time is saved by mode, and a trial moves on to the next level by itself until
 * the last one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LD46;

namespace LD46
{
    public class GameController : MonoBehaviour
    {
        public InterfaceController interfaceController;
        public GameObject[] levelPrefabs;
        /// <summary>
        /// Index into levelPrefabs and also the save slot id; a trial increments it after each
        /// completed level.
        /// </summary>
        public int currentLevelIndex = 0;
        GameObject levelObject;
        /// <summary>
        /// Null while no level is loaded; InstantiateLevel checks this to decide whether to unload
        /// first.
        /// </summary>
        LevelController currentLevel;
        SaveData saveData;

        /// <summary>
        /// Chosen at selection time and read on completion to decide which record the time goes to.
        /// </summary>
        GameType gameType;
        float trialStartTime;
        float levelStartTime;
        float elapsedTime;
        bool playing = false;

        // Start is called before the first frame update
        void Start()
        {
            // SaveData must sit on this GameObject, and Init must run before the getters because
            // they read the arrays Init creates.
            saveData = GetComponent<SaveData>();
            saveData.Init(levelPrefabs.Length);
            interfaceController.SetLevels(levelPrefabs.Length);
            interfaceController.SetLevelTimes(saveData.GetLevelTimes());
            interfaceController.SetTrialTimes(saveData.GetTrialTimes());

            interfaceController.LevelSelect += LoadLevel;
            interfaceController.TrialSelect += StartTimeTrial;
            interfaceController.LevelCanStart += StartPlaying;
        }

        // Update is called once per frame
        void Update()
        {
            if (playing)
            {
                // Time.time is scaled time, so the clock runs slower while the player's slow
                // motion lowers Time.timeScale.
                elapsedTime = Time.time - levelStartTime;
                interfaceController.SetTime(elapsedTime);
            }
        }

        void StartPlaying(int id)
        {
            playing = true;
            // The start time is taken here rather than at instantiation, so time spent before the
            // interface allows play is not counted.
            levelStartTime = Time.time;
            currentLevel.StartLevel();
        }

        void StartTimeTrial(int level)
        {
            currentLevelIndex = level;
            gameType = GameType.Trial;
            StartCoroutine(InstantiateLevel());
        }

        void LoadLevel(int level)
        {
            currentLevelIndex = level;
            gameType = GameType.Challenge;
            StartCoroutine(InstantiateLevel());
        }

        IEnumerator InstantiateLevel()
        {
            if (currentLevel != null)
            {
                // Yielding on the unload coroutine waits until the end of the frame, so the
                // destroyed level is gone before the next prefab is instantiated.
                yield return UnloadLevel();
            }
            levelObject = Instantiate(levelPrefabs[currentLevelIndex]);
            currentLevel = levelObject.GetComponentInChildren<LevelController>();
            // Subscribing right after Instantiate still catches LevelReady, because the level
            // raises it from Start, which Unity runs later and not inside Instantiate.
            currentLevel.LevelReady += OnLevelReady;
            currentLevel.LevelComplete += OnLevelComplete;
            yield return null;
        }
        IEnumerator UnloadLevel()
        {
            // Destroy is deferred to the end of the frame, so unsubscribing on the next lines
            // still reaches the live object.
            Destroy(currentLevel.gameObject);
            currentLevel.LevelReady -= OnLevelReady;
            currentLevel.LevelComplete -= OnLevelComplete;
            currentLevel = null;

            Destroy(levelObject);
            yield return new WaitForEndOfFrame();
        }
        void OnLevelReady()
        {
            interfaceController.StartLevel();
        }

        void OnLevelComplete()
        {
            playing = false;
            // elapsedTime stopped updating when playing was cleared, so this is the last frame's
            // value.
            float levelTime = elapsedTime;
            if (gameType == GameType.Trial)
            {
                // Trial times are stored unconditionally, replacing the previous value for that
                // level.
                saveData.SaveTrialTime(currentLevelIndex, levelTime);
                currentLevelIndex++;
                // With three prefabs, finishing index 2 makes the index 3, which equals Length, so
                // the trial ends and the level list is shown.
                if (currentLevelIndex == levelPrefabs.Length)
                {
                    interfaceController.SetLevelTimes(saveData.GetLevelTimes());
                    interfaceController.SetTrialTimes(saveData.GetTrialTimes());
                    interfaceController.ShowLevels(2f);
                }
                else StartCoroutine(InstantiateLevel());
            }
            else
            {
                // SaveLevelTime returns true only when no time was stored or the new one is lower.
                if (saveData.SaveLevelTime(currentLevelIndex, levelTime))
                {
                    interfaceController.ShowNewRecord();
                }
                interfaceController.SetLevelTimes(saveData.GetLevelTimes());
                interfaceController.SetTrialTimes(saveData.GetTrialTimes());
                interfaceController.ShowLevels(2f);
            }
        }
    }
}
