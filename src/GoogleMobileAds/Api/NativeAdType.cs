namespace GoogleMobileAds.Api
{
    // Specifies the type of native ad.
    public enum NativeAdType
    {
        /// <summary>
        /// This is the only member, so default(NativeAdType) is CustomTemplate.
        /// </summary>
        CustomTemplate = 0,
    };
}
