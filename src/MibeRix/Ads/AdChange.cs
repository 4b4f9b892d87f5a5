/*
 * Carries one ad event through the ad dispatchers, with its ad type, network and id, and defines
 * the event kinds that route it. Clone yields a separate instance, so an event can be queued and
 * dispatched later.
 */
using System;
using ru.melvanor.change_dispathcher;
using ru.melvanor.utils;
using UnityEngine;

namespace MibeRix.Ads
{
    public class AdChange : ChangeObject
    {
        public AdType adType;
        public AdNetworkType adNetwork;
        public String adId;

        protected override void executeClear()
        {
            adType = null;
        }

        public AdChange Clone()
        {
            // The copy also takes the inherited event type, which the dispatcher uses as its
            // routing key.
            AdChange clone = ChangeDispatcher<AdChange>.GetChange();
            clone.adId = adId;
            clone.adNetwork = adNetwork;
            clone.adType = adType;
            clone.type = type;

            return clone;
        }
    }

    public class AdChangeType : ChangeType
    {
        public AdChangeType(String val) : base(val) { }

        public static AdChangeType SHOW = new AdChangeType("SHOW");
        public static AdChangeType CLICK = new AdChangeType("CLICK");
        public static AdChangeType CLOSE = new AdChangeType("CLOSE");
        public static AdChangeType ERROR = new AdChangeType("ERROR");
        public static AdChangeType REWARD = new AdChangeType("REWARD");
        public static AdChangeType LOADED = new AdChangeType("LOADED");
    }
}
