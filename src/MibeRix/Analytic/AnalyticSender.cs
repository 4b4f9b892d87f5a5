/*
 * Forwards an event name and an optional parameter dictionary to AppMetrica's ReportEvent, using
 * the overload without parameters when none are given.
 */
using Minonia.Analytic;
using System.Collections.Generic;

namespace MibeRix.Analytic
{
    public class AnalyticSender
    {
        private bool isDebug = false;
        private Dictionary<string, object> tmpDict = new Dictionary<string, object>();

        public void SendMessage(string eventType, Dictionary<string, object> parameters = null)
        {
            if (isDebug)
                UnityEngine.Debug.Log($"AnalyticSender.SendMessage {eventType}");

            // An empty but non-null dictionary still goes through the overload that takes
            // parameters.
            if (parameters == null)
                AppMetrica.Instance.ReportEvent(eventType);
            else
                AppMetrica.Instance.ReportEvent(eventType, parameters);

            tmpDict.Clear();
        }
    }
}
