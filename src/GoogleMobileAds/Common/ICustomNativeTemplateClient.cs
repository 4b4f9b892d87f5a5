using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Represents the client that controls the display of a loaded
    /// custom native template.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Returns the template id for the custom native ad template.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Returns the image resource for the mapped key.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Returns a list of all available assets names.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the text value associated to the mapped key
        /// asynchronously.
        /// </summary>
        string GetText(string key);

        //// <summary>
        /// Call this when the user clicks on a certain UI element (asset) in the ad.
        /// </summary>
        void PerformClick(string assetName);

        //// <summary>
        /// Call this to record an impression for the custom native ad.
        /// </summary>
        void RecordImpression();
    }
}
