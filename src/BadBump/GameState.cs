/*
 * Drives the level lifecycle through four reactive flags: started, paused, game over and complete.
 * Start loads the saved level, or opens the finish screen when none is left. It then subscribes
 * CheckGameOver to the player count and begins a per-frame check for players crossing the finish.
 * A finish completes the level and loads the next one after two seconds. Losing every player ends
 * the game; after a delay the GameOver window opens if a checkpoint was reached, and otherwise the
 * level restarts. Play only unpauses through StartLevel, so every load, restart and checkpoint
 * resume waits for that call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MibeRix.Melravex.React;
using UnityEngine;

namespace BadBump
{
    public class GameState : AbstractManager
    {
        public static GameState Instance;
        /// <summary>
        /// Static, so it counts GameState starts across scene loads.
        /// </summary>
        public static int countRun = 0;
        public ReactProperty<bool> IsStartLevel;
        public ReactProperty<bool> IsPauseLevel;
        public ReactProperty<bool> IsGameOver;
        public ReactProperty<bool> IsCompleteLevel;
        public GameObject GameUI;
        public GameObject microTutorialUI;
        /// <summary>
        /// Last player count reported by PoolPlayers; the finish check runs only while it is
        /// positive.
        /// </summary>
        int countPlayers;
        public GameObject FinishObject;
        public PointController pointController;
        public LevelManager levelManager;
        PoolPlayers poolPlayers;
        CheckPointManager pointManager;
        public override void OnInit()
        {

        }
        void Awake()
        {
            Instance = this;
            levelManager = Toolbox.GetManager<LevelManager>();
            poolPlayers = Toolbox.GetManager<PoolPlayers>();
            pointController = Toolbox.GetManager<PointController>();
            pointManager = Toolbox.GetManager<CheckPointManager>();
        }
        void Start()
        {
            // A level already placed in the scene for testing is used as is; otherwise the saved
            // level loads, and if none exists the finish screen opens and no level is shown.
            if (levelManager.IsTestLevel == false)
            {
                var currentLevel = levelManager.LoadCurrentLevel();
                if (currentLevel == null)
                {
                    Toolbox.GetManager<WindowManager>().CreateScreen("GameFinish", new ParamsSignal());
                }
            }
            IsStartLevel = new ReactProperty<bool>();
            IsPauseLevel = new ReactProperty<bool>();
            IsGameOver = new ReactProperty<bool>();
            IsCompleteLevel = new ReactProperty<bool>();
            // The level begins paused; only StartLevel clears this.
            IsPauseLevel.Value = true;
            poolPlayers.CountPlayers.OnChange += CheckGameOver;
            // A test level found by LevelManager.Awake, or the one just loaded, is shown
            // immediately.
            if (levelManager.CurrentLevel != null)
            {
                ShowLevel();
            }
            Toolbox.GetManager<AnalyticEvents>().Open();
            countRun++;
            StartCoroutine(UpdateGameState());
        }
        void OnDestroy()
        {
            poolPlayers.CountPlayers.OnChange -= CheckGameOver;
        }
        IEnumerator UpdateGameState()
        {
            while (true)
            {
                // The finish is found by the object name "[Finish]" and retried each frame until
                // it exists.
                if (FinishObject == null)
                {
                    FinishObject = GameObject.Find("[Finish]");
                }

                // Completion is checked only during started, unpaused, unfinished play.
                if (FinishObject != null && IsPauseLevel.Value == false && IsStartLevel.Value == true && IsCompleteLevel.Value == false)
                {
                    if (countPlayers > 0)
                    {
                        var players = poolPlayers.GetPlayers();
                        var countPlayersInFinish = players.Count(x => x.transform.position.y > FinishObject.transform.position.y);
                        if (countPlayersInFinish > 0)
                        {
                            // Setting complete before clearing started keeps CheckGameOver from
                            // treating later player losses as a game over.
                            IsCompleteLevel.Value = true;
                            IsStartLevel.Value = false;
                            StartCoroutine(AnimationFinish());
                        }
                    };
                }
                yield return null;
            }
        }
        IEnumerator AnimationFinish()
        {
            yield return new WaitForSeconds(2f);
            NextLevel();
        }
        /// <summary>
        /// Runs on every change of the pool's player count; reaching zero during started,
        /// unfinished play pauses the level and starts the game-over sequence. The count is stored
        /// in every case.
        /// </summary>
        void CheckGameOver(int countPlayers)
        {
            if (IsStartLevel.Value == true && IsCompleteLevel.Value == false)
            {
                if (countPlayers <= 0)
                {
                    IsGameOver.Value = true;
                    IsPauseLevel.Value = true;
                    GameOver();
                }
            }
            this.countPlayers = countPlayers;
        }
        void NextLevel()
        {
            IsPauseLevel.Value = true;
            Debug.Log($"Level is complete: {BaseSingltone<CurrentLevelVariable>.Instance.Value}");
            // Once the current level index is 5 or more, a tutorial-completion event is sent.
            if (BaseSingltone<CurrentLevelVariable>.Instance.Value >= 5)
            {
                MibeRix.Minonia.Facebook.CompletedTutorial();
            }
            // Completed index keeps the maximum: current 3 with completed 2 stores 4, and
            // replaying level 1 afterwards leaves 4.
            BaseSingltone<CompletedLevelVariable>.Instance.Value = Mathf.Max(
            BaseSingltone<CompletedLevelVariable>.Instance.Value,
            (BaseSingltone<CurrentLevelVariable>.Instance.Value + 1));
            // LoadNextLevel advances the current index; false means no level exists at the new
            // index, so the finish screen opens.
            if (levelManager.LoadNextLevel())
            {
                MibeRix.Minonia.Ad.ShowAd("NextLevel");
                ShowLevel();
            }
            else
            {
                Toolbox.GetManager<WindowManager>().CreateScreen("GameFinish", new ParamsSignal());
            }
        }
        /// <summary>
        /// Marks the level as started and shows the game UI and micro tutorial; noParking leaves
        /// the pointer where Rescue placed it instead of moving it to the parking point.
        /// </summary>
        public void ShowLevel(bool noParking = false)
        {
            if (noParking == false)
            {
                pointController.Parking();
            }
            IsStartLevel.Value = true;
            GameUI.SetActive(true);
            microTutorialUI.SetActive(true);

        }
        /// <summary>
        /// Unpauses play and clears completion; it is meant to follow ShowLevel.
        /// </summary>
        public void StartLevel()
        {
            microTutorialUI.SetActive(false);
            IsPauseLevel.Value = false;
            IsCompleteLevel.Value = false;
            Toolbox.GetManager<AnalyticEvents>().StartLevel();
        }
        /// <summary>
        /// The verdict waits two seconds in GameOverDelayed so the burst effects can play out.
        /// </summary>
        public void GameOver()
        {
            GameUI.SetActive(false);

            StartCoroutine(GameOverDelayed());
        }
        /// <summary>
        /// Reloads the current level without clearing pause, so play resumes only after StartLevel.
        /// </summary>
        public void RestartLevel()
        {
            levelManager.LoadCurrentLevel();
            ShowLevel();
        }
        /// <summary>
        /// Resets the flags and rescues from the current checkpoint; the level stays paused until
        /// StartLevel.
        /// </summary>
        public void StartGameFromCheckPoint()
        {
            IsStartLevel.Value = true;
            IsPauseLevel.Value = true;
            IsGameOver.Value = false;
            pointManager.Rescue();
            ShowLevel(true);
        }

        IEnumerator GameOverDelayed()
        {
            yield return new WaitForSeconds(2f);
            // Progress is reported to analytics; started is then cleared so later count changes
            // are ignored by CheckGameOver.
            var percentLevel = Toolbox.Instance.GetBind<PercentLevelHandles>().GetPercents();
            Toolbox.GetManager<AnalyticEvents>().GameOver(percentLevel);
            IsStartLevel.Value = false;
            // With no checkpoint reached there is nothing to resume, so the level restarts
            // directly instead of opening the GameOver window.
            if (pointManager.CurrentPoint != null)
            {
                GameUI.SetActive(false);
                microTutorialUI.SetActive(false);
                Toolbox.GetManager<WindowManager>().CreateScreen("GameOver", new ParamsSignal());
            }
            else
            {
                RestartLevel();
            }
        }
    }
}
