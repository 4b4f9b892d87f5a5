/*
 * Looks up the registered FacebookEventsManager once, at construction, and forwards three event
 * calls to it unchanged.
 */
using MibeRix.Melravex.ManagerSystem;
using MibeRix.Social;

namespace MibeRix.Analytic
{
    public class FacebookAnalytic
    {
        public MibeRix.Social.FacebookEventsManager facebookEvents;

        public FacebookAnalytic()
        {
            // GetManager returns null if the manager is not registered yet; every forwarding call
            // would then throw a NullReferenceException, so construct this only after
            // StaticInstallerSDK.Init has run.
            facebookEvents = ToolboxSDK.GetManager<FacebookEventsManager>();
        }

        public void UnlockedAchievement(string skinId)
        {
            facebookEvents.UnlockedAchievement(skinId);
        }

        public void ViewedContentAd(string contentID)
        {
            facebookEvents.ViewedContentAd(contentID);
        }

        public void SpentCredits(float value)
        {
            facebookEvents.SpentCredits(value);
        }
    }
}
