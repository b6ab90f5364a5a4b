/*
 * Declares the types used to talk to the AdColony SDK: enums for user metadata (education, gender,
 * marital status), ad orientation, zone kind and in-app purchase engagement, the IAds contract,
 * and enums for publisher-service notifications and status. Through IAds a caller configures the
 * SDK with an app id, options and zone ids, then requests, shows, cancels and destroys
 * interstitial ads. It also covers zone lookup, user id, app options, custom messages and purchase
 * logging. The non-flag enums take default numbering from 0.
 */
using System.Diagnostics.CodeAnalysis;


namespace AdColony
{
    /// <summary>
    /// The attribute only silences code-analysis rule CA1720 for this enum and has no effect at
    /// runtime.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
    public enum AdMetadataEducationLevelType
    {
        Unknown,
        GradeSchool,
        SomeHighSchool,
        HighSchool,
        SomeCollege,
        AssociateDegree,
        BachelorDegree,
        GraduateDegree
    }

    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
    public enum AdMetadataGenderType
    {
        Unknown,
        Male,
        Female
    }

    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
    public enum AdMetadataMaritalStatusType
    {
        Unknown,
        Single,
        Married
    }
	
	[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
    public enum AdOrientationType {
		AdColonyOrientationPortrait,
		AdColonyOrientationLandscape,
		AdColonyOrientationAll
	}
	
	[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
	public enum AdZoneType {
		AdColonyZoneTypeInterstitial,
		AdColonyZoneTypeBanner,
		AdColonyZoneTypeNative,
	}

    public enum AdsIAPEngagementType
	{
        AdColonyIAPEngagementEndCard,
        AdColonyIAPEngagementOverlay
	}
	
    /// <summary>
    /// Configure takes its zone ids as params, so callers can list any number of zones inline or
    /// pass an array.
    /// </summary>
    public interface IAds
    {
        void Configure(string appId, AppOptions options, params string[] zoneIds);

        string GetSDKVersion();

        void RequestInterstitialAd(string zoneId, AdOptions adOptions);

        Zone GetZone(string zoneId);

        string GetUserID();

        void SetAppOptions(AppOptions options);
        AppOptions GetAppOptions();
		
		void SendCustomMessage (string type, string content);
		
		/// <summary>
		/// The purchase price is passed as an int in micro units of the given currency code.
		/// </summary>
		void LogInAppPurchase(string transactionId, string productId, int purchasePriceMicro, string currencyCode);
		
		void ShowAd(InterstitialAd ad);
		
		void CancelAd(InterstitialAd ad);
		
		void DestroyAd (string id);
    }
    
    /// <summary>
    /// Toast and Modal are separate bits, so Toast | Modal = 3 marks both, and None = 0 marks
    /// neither.
    /// </summary>
    [System.FlagsAttribute]
    public enum PubServicesNotificationType {
        None = 0,
        Toast = 1,
        Modal = 2,
    }
    
    [System.FlagsAttribute]
    public enum PubServicesPushNotificationType {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 3,
    }
    
    /// <summary>
    /// Status values run from Unknown = 0 to Banned = 7 by default numbering.
    /// </summary>
    public enum PubServicesStatusType {
        Unknown,
        Unavailable,
        Connecting,
        Available,
        Invisible,
        Maintenance,
        Disabled,
        Banned,
    }   
}
