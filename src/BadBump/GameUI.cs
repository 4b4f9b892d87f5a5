/*
 * Refreshes a HUD every frame, showing a progress bar filled from a percentage, the current score,
 * and the current and next level labels. The level labels are rewritten only when the level number
 * changes. A cached value seeded at -1 means they are written on the first frame for any
 * non-negative level.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace BadBump
{
    public class GameUI : MonoBehaviour
    {
        public TextMeshProUGUI levelCurrent;
        public TextMeshProUGUI levelNext;
        public Text scoreCurrent;
        public Image levelProgress;

        private LevelManager levelManager;
        private PercentLevelHandles percent;
        private int oldLevelCurrentNum;

        private void Start()
        {
            levelManager = Toolbox.GetManager<LevelManager>();
            percent = Toolbox.Instance.GetBind<PercentLevelHandles>();
            oldLevelCurrentNum = -1;
        }

        private void Update()
        {
            // Dividing by 100 maps a percentage onto fillAmount's 0 to 1 range, so 50 becomes 0.5.
            levelProgress.fillAmount = percent.GetPercents()/100f;
            scoreCurrent.text = Score.Instance.score.ToString();

            if(oldLevelCurrentNum != levelManager.currentLevelNum)
            {
                oldLevelCurrentNum = levelManager.currentLevelNum;
                // The level number is zero-based, so level 0 shows as 1 and the next level as 2.
                levelCurrent.text = (levelManager.currentLevelNum + 1).ToString();
                levelNext.text = (levelManager.currentLevelNum + 2).ToString();
            }
        }
    }
}
