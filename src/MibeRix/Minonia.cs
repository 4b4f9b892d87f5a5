using MibeRix.Ads;
using MibeRix.Melravex.ManagerSystem;
using MibeRix.Social;

namespace MibeRix
{
    /// <summary>
    /// The SDK managers that StaticInstallerSDK made, for the game's code.
    /// </summary>
    public static class Minonia
    {
        public static AdController Ad => ToolboxSDK.GetManager<AdController>();
        public static FacebookEventsManager Facebook => ToolboxSDK.GetManager<FacebookEventsManager>();
    }
}
