/*
 * Loads, replaces and clears level prefabs under mapRoot and spawns players into them. The current
 * level index lives in CurrentLevelVariable and starts each session at the stored completed index;
 * LevelsAsset supplies the prefabs. Every load first destroys the current level and all players.
 * It then instantiates the prefab one orthographic half-height below mapRoot's origin. A level
 * already placed under mapRoot at Awake is kept as a test level and sets IsTestLevel. CurrentLevel
 * stays null when the index is past the list.
 */
using UnityEngine;
using BadBump;
using UnityEngine.UI;

namespace BadBump
{
    /// <summary>
    /// Per-level references: the scrolling elevator, the parent for spawned players, and the border
    /// objects hidden on load.
    /// </summary>
    public class LevelData : MonoBehaviour
    {
        public Elevator elevator;
        public Transform playerRoot;
        public GameObject bordersRoot;
    }
    public class LevelManager : AbstractManager
    {
        LevelsAsset levelsAsset;
        public int currentLevelNum
        {
            get
            {
                return BaseSingltone<CurrentLevelVariable>.Instance.Value;
            }
            set
            {
                BaseSingltone<CurrentLevelVariable>.Instance.Value = value;
            }
        }
        public Transform mapRoot;
        LevelData levelRoot;
        public LevelData CurrentLevel
        {
            get
            {
                return levelRoot;
            }
        }
        public GameObject playerPrefab;
        PoolPlayers poolPlayers;
        public bool IsTestLevel { get; private set; }
        public override void OnInit()
        {
            levelsAsset = Toolbox.Instance.GetSriptableObject<LevelsAsset>();
            // Since NextLevel stores current + 1 as completed, a new session resumes at the first
            // level not yet finished.
            currentLevelNum = BaseSingltone<CompletedLevelVariable>.Instance.Value;
        }
        void Awake()
        {
            poolPlayers = Toolbox.GetManager<PoolPlayers>();
            // A LevelData already under mapRoot is used as is, and GameState then skips loading a
            // saved level.
            if (mapRoot.transform.childCount > 0)
            {
                levelRoot = mapRoot.transform.GetComponentInChildren<LevelData>();
                if (levelRoot != null)
                {
                    IsTestLevel = true;
                }
            }
        }
        public GameObject GetLevel(int num)
        {
            if (levelsAsset == null)
            {
                return null;
            }
            var countLevel = levelsAsset.levels.Count;
            // Out-of-range or negative indices give null, which the loaders report as a missing
            // level.
            if (countLevel <= num || num < 0)
            {
                return null;
            }
            return levelsAsset.levels[num];
        }
        public GameObject GetNextLevel()
        {
            // The index advances even when no level exists there.
            currentLevelNum += 1;
            return GetLevel(currentLevelNum);
        }
        public bool LoadNextLevel()
        {
            DestroyLevel();
            var level = GetNextLevel();
            return InstantiateLevel(level) != null;
        }
        public LevelData LoadCurrentLevel()
        {
            DestroyLevel();
            var level = GetLevel(currentLevelNum);
            return InstantiateLevel(level);
        }

        public void DestroyLevel()
        {
            if (levelRoot != null)
            {
                // Deactivated first because Destroy takes effect only at frame end; until then the
                // old level is left out of FindObjectsOfType scans such as CheckPointManager's.
                levelRoot.gameObject.SetActive(false);
                Destroy(levelRoot.gameObject);
            }
        }

        public LevelData InstantiateLevel(GameObject level)
        {
            RemovePlayers();
            // Cleared first so a null prefab leaves no current level.
            levelRoot = null;
            if (level != null)
            {
                var createLevel = Instantiate(level, mapRoot);
                float distanceBorders = Camera.main.orthographicSize;
                // Placed one orthographic half-height below mapRoot, e.g. size 5 puts it at local
                // y -5.
                createLevel.transform.localPosition = new Vector3(0, -distanceBorders);

                levelRoot = createLevel.GetComponent<LevelData>();
                if (levelRoot.bordersRoot != null)
                {
                    levelRoot.bordersRoot.SetActive(false);
                }
            }
            return levelRoot;
        }
        public void SpawnPlayer(float position)
        {
            var player = Instantiate(playerPrefab);
            player.transform.position = new Vector3(0, position, 0);
            var id = player.GetComponent<ColorID>();
            var pool = Toolbox.GetManager<PoolPlayers>();
            // New players take the color last recorded in PoolPlayers.
            ColorResolver.Instance.SwapColor(id, pool.lastColor);
            // Parented after positioning; the world position set above is kept.
            player.transform.parent = levelRoot.playerRoot;
        }
        public void RemovePlayers()
        {
            if (levelRoot != null)
            {
                // Players under the level root and those in the pool are marked before destruction
                // so no burst effect plays.
                foreach (var item in levelRoot.playerRoot)
                {
                    Transform tr = (Transform)item;
                    tr.GetComponent<GameOverPlayer>().isNoEffect = true;
                    Destroy(tr.gameObject);
                }
            }
            foreach (var player in poolPlayers.GetPlayers())
            {
                player.GetComponent<GameOverPlayer>().isNoEffect = true;
                Destroy(player);
            }
        }
    }
}
