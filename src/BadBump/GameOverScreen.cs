/*
 * Game-over window that offers a rewarded ad to continue from the last checkpoint. A nine-second
 * countdown restarts the level if the player does not continue. Start wires the buttons, shows the
 * score and the previous record before storing the new best, and starts the countdown. It restarts
 * at once if the ad service reports it cannot show ads. A successful rewarded ad resumes through
 * GameState.StartGameFromCheckPoint. A failed ad, a press of the restart button, or the countdown
 * running out all restart the level.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BadBump
{
    public class GameOverScreen : AbstractWindow
    {
        /* Value to show */
        [SerializeField]
        private Text scoreText;

        [SerializeField]
        private Text recordText;

        [SerializeField]
        private TextMeshProUGUI timerRewardText;

        [SerializeField]
        private Image timerRewardSlider;

        [SerializeField]
        private Button showRewardBtn;
        [SerializeField]
        private Button restartLevelBtn;
        GameState gameState;
        void Start()
        {
            gameState = Toolbox.GetManager<GameState>();

            restartLevelBtn.onClick.AddListener(RestartLevel);
            showRewardBtn.onClick.AddListener(RescueLevel);

            restartLevelBtn.gameObject.SetActive(false);

            scoreText.text = Score.Instance.score.ToString();

            // The old record is shown before the update, so with record 40 and score 55 the text
            // reads 40 and 55 is stored.
            recordText.text = string.Format("Record :{0}", BaseSingltone<RecordVariable>.Instance.Value);
            BaseSingltone<RecordVariable>.Instance.Value = Mathf.Max(Score.Instance.score, BaseSingltone<RecordVariable>.Instance.Value);
            StartCoroutine(Timer());





            if (MibeRix.Minonia.Ad.isCanShow == false)
            {
                RestartLevel();
            }
        }

        void OnDestroy()
        {
            CancelInvoke();
        }
        public override void SetParams(ParamsSignal siganl)
        {

        }

        /// <summary>
        /// At 0.5 s elapsed the text shows 8 and the fill is about 0.94; once two seconds have
        /// passed (result at or below 7) the restart button appears.
        /// </summary>
        IEnumerator Timer()
        {
            int seconds = 9;
            float timeStart = Time.time;
            while (Time.time < timeStart + seconds)
            {
                var result = seconds - (Time.time - timeStart);
                var fillResult = result / seconds;
                timerRewardText.text = ((int)result).ToString();
                timerRewardSlider.fillAmount = fillResult;
                if (result <= (seconds - 2))
                {
                    restartLevelBtn.gameObject.SetActive(true);
                }
                yield return null;
            }
            RestartLevel();
        }
        /// <summary>
        /// Hides the window, requests an interstitial ad and reloads the current level.
        /// </summary>
        public void RestartLevel()
        {
            Hide();
            MibeRix.Minonia.Ad.ShowAd("GameOver");
            GameState.Instance.RestartLevel();
        }
        /// <summary>
        /// Stopping coroutines cancels the countdown so it cannot restart the level after the
        /// checkpoint resume.
        /// </summary>
        public void CheckPoint()
        {
            Hide();
            gameState.StartGameFromCheckPoint();
            StopAllCoroutines();
        }
        void RescueLevel()
        {
            // Progress is reported rounded down to tens, e.g. 73 percent reports 70.
            var percenLevel = Toolbox.Instance.GetBind<PercentLevelHandles>();
            int percent = percenLevel.GetPercents10();
            Toolbox.GetManager<AnalyticEvents>().ClickRevival(percent);

            // The countdown stops only when the rewarded ad starts; otherwise it keeps running and
            // restarts the level when it ends.
            if (MibeRix.Minonia.Ad.ShowRewardAd(
                (v) =>
                {
                    if (v == true)
                    { CheckPoint(); }
                    else { RestartLevel(); }
                }) == true)
            {
                StopAllCoroutines();
            }
        }
    }
}
