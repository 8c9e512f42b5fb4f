#if UNITY_ANDROID || UNITY_IOS

using System;

namespace GoogleMobileAds.Api
{
/// Event args passed when an ad fails to load.
public class AdFailedToLoadEventArgs : EventArgs
{
    /// Returns the failure reason as a string.
    public string Message { get; set; }
}
}

#endif
