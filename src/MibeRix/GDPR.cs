using System.Globalization;

namespace MibeRix
{
    public static class GDPR
    {
        /// <summary>
        /// The EEA, the United Kingdom and Switzerland.
        /// </summary>
        private static readonly string[] regions =
        {
            "AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV",
            "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "IS", "LI", "NO", "GB", "CH"
        };

        /// <summary>
        /// True when the device region needs consent before ads.
        /// </summary>
        public static bool IsRequired()
        {
            return System.Array.IndexOf(regions, RegionInfo.CurrentRegion.TwoLetterISORegionName) >= 0;
        }
    }
}
