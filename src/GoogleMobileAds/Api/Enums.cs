/*
 * Enumerations for ad screen position, gender, and native ad type used by the Google Mobile Ads
 * API.
 */
namespace GoogleMobileAds.Api {
  /// <summary>Ad position.</summary>
  public enum AdPosition {
    Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center
  }

  /// <summary>Gender.</summary>
  public enum Gender {
    Unknown, Male, Female
  }

  /// <summary>Native Ad Type.</summary>
  public enum NativeAdType {
    CustomTemplate
  }
}
