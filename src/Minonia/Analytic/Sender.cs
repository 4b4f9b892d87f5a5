using System.Collections.Generic;
using MibeRix.Analytic;
using MibeRix.Melravex.ManagerSystem;

namespace Minonia.Analytic
{
    /// <summary>
    /// Hands an event to the AnalyticManager's sender.
    /// </summary>
    public static class Sender
    {
        public static void SendMessage(string name, Dictionary<string, object> values)
        {
            ToolboxSDK.GetManager<AnalyticManager>().Sender.SendMessage(name, values);
        }
    }
}
