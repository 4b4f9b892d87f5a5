/*
 * String-valued ad formats; the controller compares an event's adType against these shared
 * instances to choose how to handle it.
 */
using System;
using ru.melvanor.utils;
using UnityEngine;

namespace MibeRix.Ads
{
    public class AdType : StringEnum
    {
        public AdType(String val) : base(val) { }

        public static AdType BANNER = new AdType("BANNER");
        public static AdType INTERSTITIAL = new AdType("INTERSTITIAL");
        public static AdType REWARDED = new AdType("REWARDED");
    }
}
