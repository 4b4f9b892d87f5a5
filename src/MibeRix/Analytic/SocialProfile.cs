/*
 * Holds the operating system description and a device string; both fields stay null until init is
 * called.
 */
using UnityEngine;

namespace MibeRix.Analytic
{
    public class SocialProfile
    {
        public string platform;
        public string device;

        public void init()
        {
            this.platform = SystemInfo.operatingSystem;
            // Joins device type, name and model with single spaces.
            this.device = SystemInfo.deviceType + " " + SystemInfo.deviceName + " " + SystemInfo.deviceModel;
        }
    }
}
