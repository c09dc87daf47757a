/*
 * Keeps a fixed set of enemy slots filled: in Update each empty slot counts down its own timer
 * and, when it runs out, spawns a random enemy under the gameplay root, while occupied slots hold
 * theirs at the full wait. Time spent paused or closed is taken off the empty slots' timers, and
 * the timers go to PlayerPrefs on an autosave interval for LoadSpawnTimer to restore. The
 * countdown runs only between ResumeSpawning and PauseSpawning, and other classes reach this
 * instance through G.Spawn, set in Awake.
 */
using System;
using System.Linq;
using UnityEngine;

namespace MyStalker
{
    public class EnemySpawning : MonoBehaviour
    {
        /// <summary>
        /// Both arrays are sized to GameMaster.MAX_ENEMY_ONSCREEN in Start; spawnTimer[i] is the
        /// wait for slot spawnedCharacter[i].
        /// </summary>
        public float[] spawnTimer;
        public Character[] spawnedCharacter;
        public GameObject enemyPrefab;

        /// <summary>
        /// Autosave countdown; Start replaces the initial 10 with GameMaster.AUTOSAVE_TIME.
        /// </summary>
        private float _timer = 10.0f;

        private DateTime _lastPauseTime;

        private bool _isStartSpawning = false;
        public bool IsStartSpawning
        {
            get { return _isStartSpawning; }
        }

        private void Awake()
        {
            G.Spawn = this;
        }

        void Start()
        {
            this.spawnTimer = new float[GameMaster.MAX_ENEMY_ONSCREEN];
            for (int i = 0; i < this.spawnTimer.Length; i++)
            {
                this.spawnTimer[i] = GameMaster.TIME_WAIT_BETWEEN_SPAWN;
            }
            this.spawnedCharacter = new Character[GameMaster.MAX_ENEMY_ONSCREEN];

            _timer = GameMaster.AUTOSAVE_TIME;
        }

        void Update()
        {
            if (_isStartSpawning)
            {
                for (int i = 0; i < this.spawnedCharacter.Length; i++)
                {
                    // A slot reads as empty once its enemy is destroyed, since Unity objects
                    // compare equal to null after Destroy.
                    if (this.spawnedCharacter[i] == null)
                    {
                        this.spawnTimer[i] -= Time.deltaTime;

                        if (this.spawnTimer[i] <= 0)
                        {
                            //first play
                            if (G.Profile.CurrentLevel == 1)
                            {                               
                                    // On level 1 the timer restarts whether or not anything
                                    // spawns, and a spawn happens only while the exp held by
                                    // enemies on screen, Count times EXP_PER_KILL, is below the
                                    // exp left to level up; for example, 3 enemies against 3
                                    // kills' worth of remaining exp blocks the spawn.
                                    this.spawnTimer[i] = GameMaster.TIME_WAIT_BETWEEN_SPAWN;
                                    if (G.GC.EnemyList.Count * GameMaster.EXP_PER_KILL >= G.Profile.CurrentLevelUpExp - G.Profile.CurrentExp)
                                    {

                                    }
                                    else
                                    {
                                        this.SpawnEnemy(false, i);
                                    }                          
                            }
                            else
                            {
                                this.SpawnEnemy(false, i);
                                this.spawnTimer[i] = GameMaster.TIME_WAIT_BETWEEN_SPAWN;
                            }
                        }
                    }
                    else
                    {
                        // Occupied slots keep a full timer, so the wait starts only after the slot
                        // empties.
                        this.spawnTimer[i] = GameMaster.TIME_WAIT_BETWEEN_SPAWN;
                    }
                }

                if (_timer > 0)
                {
                    _timer -= Time.deltaTime;
                    if (_timer <= 0)
                    {
                        _timer = GameMaster.AUTOSAVE_TIME;
                        this.SaveSpawnTimer();
                    }
                }
            }
        }

        public void FirstPlaySpawnTimer()
        {
            for (int i = 0; i < spawnTimer.Length; i++)
            {
                this.spawnTimer[i] = 1;
            }
        }

        public void ResumeSpawning()
        {
            // The first_spawn key is set before the one-second timers are applied, so they are
            // used once per PlayerPrefs store.
            if (!PlayerPrefs.HasKey("first_spawn"))
            {
                PlayerPrefs.SetInt("first_spawn", 1);
                this.FirstPlaySpawnTimer();
            }

            // Listed enemies are reactivated, including any hidden by EnemyCharacter.Disable.
            foreach (var item in G.GC.EnemyList)
            {
                item.gameObject.SetActive(true);
            }
            _isStartSpawning = true;
        }
        public void PauseSpawning()
        {
            _isStartSpawning = false;
        }

        private void SpawnEnemy(bool usePheromone, int spawnedIndex)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
            // be picked; spawnPoints must not be empty.
            int randSpawn = UnityEngine.Random.Range(0, G.GC.spawnPoints.Count);
            Transform spawnPoint = G.GC.spawnPoints[randSpawn];

            GameObject newEnemyObj = NGUITools.AddChild(G.GC.gameplayRoot, enemyPrefab);
            newEnemyObj.layer = enemyPrefab.layer;
            newEnemyObj.SetActive(true);
            newEnemyObj.name = "Enemy_" + UnityEngine.Random.Range(1000, 9999);
            newEnemyObj.transform.position = spawnPoint.position;
            EnemyCharacter enemyCharacter = newEnemyObj.GetComponent<EnemyCharacter>();
            enemyCharacter.enemyId = this.SelectRandomEnemyId(usePheromone);
            CharacterData _characterData = G.Profile.GetNonMainCharacterDataByResourceId(enemyCharacter.enemyId);
            enemyCharacter.characterData = _characterData;
            // The enemy id drives both the CharacterData lookup and the sprite prefix; for
            // example, id 12 gives enemy12.
            enemyCharacter.skinChangeScript.spritePrefix = "enemy" + enemyCharacter.enemyId;
            G.GC.EnemyList.Add(enemyCharacter);
            this.spawnedCharacter[spawnedIndex] = enemyCharacter;
        }

        private string SelectRandomEnemyId(bool isUsePheromone = false)
        {
            bool found = false;
            string result = string.Empty;

            // Ids are drawn until one is in COMMON_ENEMIES or matches no enemy on screen after
            // trimming, which keeps other ids from repeating on screen. count reaches 1000 before
            // a 1000th draw, so after 999 repeats the last id is logged and returned anyway.
            int count = 0;
            do
            {
                count++;
                if (count >= 1000) // an error occurs
                {
                    Debug.LogError(result);
                    return result;
                }

                found = false;
                result = G.GM.GetRandomEnemyResourceId(isUsePheromone, G.Profile.UnlockedRare, G.Profile.UnlockedSuperRare, G.Profile.DisplayLevel);

                if (GameMaster.COMMON_ENEMIES.Contains(result))
                {
                    break;
                }

                foreach (var enemy in G.GC.EnemyList)
                {
                    if (enemy.enemyId.Trim() == result.Trim())
                    {
                        found = true;
                        break;
                    }
                }

            } while (found == true);
            return result;
        }

        public void SpawnEnemiesFromSave()
        {
            if (G.Profile.SavedEnemies.Count > 0)
            {
                int i = 0;
                // Saved ids are taken from the front and removed, filling slots 0, 1, 2 in order
                // until the list is empty; the list must hold no more ids than there are slots.
                while (G.Profile.SavedEnemies.Count > 0)
                {
                    string eId = G.Profile.SavedEnemies[0];
                    int randSpawn = UnityEngine.Random.Range(0, G.GC.spawnPoints.Count);
                    Transform spawnPoint = G.GC.spawnPoints[randSpawn];

                    GameObject newEnemyObj = NGUITools.AddChild(G.GC.gameplayRoot, enemyPrefab);
                    newEnemyObj.layer = enemyPrefab.layer;
                    newEnemyObj.SetActive(true);
                    newEnemyObj.name = "Enemy_" + UnityEngine.Random.Range(1000, 9999);
                    newEnemyObj.transform.position = spawnPoint.position;
                    EnemyCharacter enemyCharacter = newEnemyObj.GetComponent<EnemyCharacter>();
                    enemyCharacter.enemyId = eId;
                    CharacterData _characterData = G.Profile.GetNonMainCharacterDataByResourceId(enemyCharacter.enemyId);
                    enemyCharacter.characterData = _characterData;
                    enemyCharacter.skinChangeScript.spritePrefix = "enemy" + enemyCharacter.enemyId;
                    G.GC.EnemyList.Add(enemyCharacter);
                    this.spawnedCharacter[i] = enemyCharacter;
                    i++;
                    G.Profile.SavedEnemies.RemoveAt(0);

                }
            }
        }

        public void SpawnEnemiesBetweenStart()
        {
            // Time since the last save, for example 120 seconds, comes off each empty slot's
            // timer; any timer that reaches zero or below is set to 0.3, so those slots spawn just
            // after play starts. A negative span is ignored.
            double diffTime = (DateTime.Now - G.Profile.LastSaveTime).TotalSeconds;

            if (diffTime < 0)
            {
                return;
            }

            for (int i = 0; i < this.spawnTimer.Length; i++)
            {
                if (this.spawnedCharacter[i] == null)
                {
                    this.spawnTimer[i] -= (float)diffTime;

                    if (this.spawnTimer[i] <= 0)
                    {
                        this.spawnTimer[i] = 0.3f;
                    }
                }
            }
        }

        public void SpawnEnemiesUsingPheromone()
        {
            while (G.GC.EnemyList.Count > 0)
            {
                EnemyCharacter enemy = G.GC.EnemyList[0];
                G.GC.enemyList.RemoveAt(0);
                Destroy(enemy.gameObject);
            }
            G.GC.EnemyList.Clear();

            // Every slot is filled at once after the list is cleared; only slot 0 draws with the
            // pheromone flag.
            for (int i = 0; i < GameMaster.MAX_ENEMY_ONSCREEN; i++)
            {
                if (i == 0)
                {
                    this.SpawnEnemy(true, i);
                }
                else
                {
                    this.SpawnEnemy(false, i);
                }
            }
        }
        public void SpawnEnemiesLevel_1()
        {
            while (G.GC.EnemyList.Count > 0)
            {
                EnemyCharacter enemy = G.GC.EnemyList[0];
                G.GC.enemyList.RemoveAt(0);
                Destroy(enemy.gameObject);
            }
            G.GC.EnemyList.Clear();

            // Same refill, but slot 0 is skipped and left to its timer in Update.
            for (int i = 0; i < GameMaster.MAX_ENEMY_ONSCREEN; i++)
            {
                if (i == 0)
                {
                    continue;
                }
                else
                {
                    this.SpawnEnemy(false, i);
                }
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Pause time is not applied during either tutorial or while spawning is stopped;
            // otherwise empty slots lose it as in SpawnEnemiesBetweenStart.
            if (G.UI.isTutorial2Running || G.UI.isTutorialRunning)
            {
                return;
            }

            if (pauseStatus)
            {
                _lastPauseTime = DateTime.Now;
            }
            else
            {
                double diffTime = (DateTime.Now - _lastPauseTime).TotalSeconds;

                if (diffTime < 0)
                {
                    return;
                }

                if (G.Spawn.IsStartSpawning)
                {
                    for (int i = 0; i < this.spawnTimer.Length; i++)
                    {
                        if (this.spawnedCharacter[i] == null)
                        {
                            this.spawnTimer[i] -= (float)diffTime;

                            if (this.spawnTimer[i] <= 0)
                            {
                                this.spawnTimer[i] = 0.3f;
                            }
                        }
                    }
                }
            }
        }
        public void SaveSpawnTimer()
        {
            // An occupied slot loses its stored key, an empty one stores its timer under
            // spawn_timer_ plus its index, and Save writes the store out.
            for (int i = 0; i < spawnedCharacter.Length; i++)
            {
                if (spawnedCharacter[i] != null)
                {
                    if (PlayerPrefs.HasKey("spawn_timer_" + i))
                    {
                        PlayerPrefs.DeleteKey("spawn_timer_" + i);
                    }
                }
                else
                {
                    PlayerPrefs.SetFloat("spawn_timer_" + i, spawnTimer[i]);
                }
            }
            PlayerPrefs.Save();
        }
        public void LoadSpawnTimer()
        {
            // Each empty slot takes the lowest-numbered stored timer still present and deletes its
            // key, so values go out in order, not by original slot: with keys 1 and 3 stored and
            // slots 0 and 2 empty, slot 0 gets key 1 and slot 2 gets key 3. Occupied slots keep
            // their timers.
            for (int i = 0; i < spawnedCharacter.Length; i++)
            {
                if (this.spawnedCharacter[i] == null)
                {
                    for (int j = 0; j < GameMaster.MAX_ENEMY_ONSCREEN; j++)
                    {
                        if (PlayerPrefs.HasKey("spawn_timer_" + j))
                        {
                            this.spawnTimer[i] = PlayerPrefs.GetFloat("spawn_timer_" + j);
                            PlayerPrefs.DeleteKey("spawn_timer_" + j);
                            break;
                        }
                    }

                }
            }
            PlayerPrefs.Save();
        }
    }
}
