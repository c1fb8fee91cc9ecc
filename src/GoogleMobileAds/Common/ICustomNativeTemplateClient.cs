using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    // Currently GoogleCustomNativeTemplateAd is the only type of native ad, so there's no
    // INativeAdClient. This interface represents a client instance-level implementation of
    // GoogleCustomNativeTemplateAd.
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Lists the asset names used as keys by GetText and GetImageByteArray.
        /// </summary>
        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
