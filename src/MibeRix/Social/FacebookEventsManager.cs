/*
 * Initializes the Facebook SDK and logs app activation on Awake and on each resume from pause. It
 * also exposes methods that log standard app events. Awake runs as soon as the component is added,
 * before ToolboxSDK calls Init, and OnInit itself is empty. Every event method checks
 * FB.IsInitialized and does nothing if the SDK is not ready, so events fired before the init
 * callback are not logged.
 */
using Facebook.Unity;
using MibeRix.Melravex.ManagerSystem;
using System.Collections.Generic;
using UnityEngine;

namespace MibeRix.Social
{
    public class FacebookEventsManager : AbstractManagerSDK
    {
        public override void OnInit()
        {
        }

        private void Awake()
        {
            InitFB();
        }

        private void InitFB()
        {
            // If the SDK is already initialized, activation is logged at once; otherwise it is
            // logged from the FB.Init callback.
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
                FB.LogAppEvent(AppEventName.ActivatedApp);
            }
            else
            {
                //Handle FB.Init
                FB.Init(delegate ()
                {
                    FB.ActivateApp();
                    FB.LogAppEvent(AppEventName.ActivatedApp);
                });
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Acts only on resume, when pauseStatus is false, and each resume logs another
            // activation event.
            if (!pauseStatus)
            {
                //App resume.
                InitFB();
            }
        }

        public void CompletedTutorial()
        {
            if (FB.IsInitialized)
                FB.LogAppEvent(AppEventName.CompletedTutorial);
        }

        public void Purchased()
        {
            if (FB.IsInitialized)
                FB.LogAppEvent(AppEventName.Purchased);
        }

        public void ViewedContentAd(string contentID)
        {
            if (FB.IsInitialized)
            {
                Dictionary<string, object> value = new Dictionary<string, object>();
                value.Add(AppEventParameterName.ContentType, "ad");
                value.Add(AppEventParameterName.ContentID, contentID);
                // ContentType is fixed to "ad"; the null argument is valueToSum, so no numeric
                // value is attached.
                FB.LogAppEvent(AppEventName.ViewedContent, null, value);
            }
        }

        public void UnlockedAchievement(string skinId)
        {
            if (FB.IsInitialized)
            {
                Dictionary<string, object> value = new Dictionary<string, object>();
                value.Add(AppEventParameterName.ContentID, skinId);
                FB.LogAppEvent(AppEventName.UnlockedAchievement, null, value);
            }
        }

        public void SpentCredits(float value)
        {
            // The amount is passed as the event's valueToSum.
            if (FB.IsInitialized)
                FB.LogAppEvent(AppEventName.SpentCredits, value);
        }
    }
}
