/*
 * Holds the ad timing thresholds as a Unity asset that the controller loads from Resources, and
 * lets them be replaced from a JSON string at runtime.
 */
using SimpleJSON;
using UnityEngine;

namespace MibeRix.Ads
{
    [CreateAssetMenu(fileName = "AdSettings", menuName = "MinoNia/SDK/AD Settings", order = -400)]
    public class AdSettings : ScriptableObject
    {
        [Header("Порог времени для последнего забега")]
        public float TrasholdLastRun = 0; //В секундах

        [Header("Порог времени между последним просмотром рекламы")]
        public float TrasholdLastShow = 0; //В секундах

        [Header("Порог времени неактивности юзера 0 - отключение фичи")]
        public float TrasholdIdle = 0; //В секундах

        [Header("Отсрочка между кешированием Interstitial")]
        public float TrasholdInterstitial = 0; //В секундах

        [Header("Отсрочка между кешированием Reward")]
        public float TrasholdReward = 0; //В секундах

        [Header("Сколько запусков не показывать банер")]
        public int LaunchesAfterShowBannerCount = 0;

        /// <summary>
        /// Overwrites all six fields from JSON keys spelled exactly like the field names. Time
        /// values are seconds, and LaunchesAfterShowBannerCount is read as an integer. The
        /// controller's later checks use the new values.
        /// </summary>
        public void LoadSettings(string json)
        {
            JSONNode root = JSON.Parse(json);

            TrasholdLastRun = (float)root["TrasholdLastRun"];
            TrasholdLastShow = (float)root["TrasholdLastShow"];
            TrasholdIdle = (float)root["TrasholdIdle"];
            TrasholdInterstitial = (float)root["TrasholdInterstitial"];
            TrasholdReward = (float)root["TrasholdReward"];
            LaunchesAfterShowBannerCount = (int)root["LaunchesAfterShowBannerCount"];
            
        }
    }
}
