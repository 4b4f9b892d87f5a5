/*
 * String-valued keys naming the two ad networks; AdManager uses them to pick each network's
 * section of the params JSON.
 */
using System;
using ru.melvanor.utils;
using UnityEngine;

namespace MibeRix.Ads
{
    public class AdNetworkType : StringEnum
    {
        public AdNetworkType(String val) : base(val) { }

        public static AdNetworkType ADMOB = new AdNetworkType("AdMob");
        public static AdNetworkType APPODEAL = new AdNetworkType("Appodeal");
    }
}
