/// <summary>
/// Describes an ad placement as four strings; each subclass fixes them, and name is both the key in
/// the Ads table and the placement id given to the SDK.
/// </summary>
public class PlacementInfo {
    public string mediaType;
    public string name;
    public string engagementType;
    public string provider;
}

/// <summary>
/// Breaking placement used for the level exit; EnterLevelVideo is its counterpart for level entry.
/// </summary>
public class BackToMapVideo : PlacementInfo {
    public BackToMapVideo() {
        mediaType = "video";
        name = "backToMapVideo";
        engagementType = "breaking";
        provider = "unity_ads";
    }
}

public class EnterLevelVideo : PlacementInfo {
    public EnterLevelVideo() {
        mediaType = "video";
        name = "enterLevelVideo";
        engagementType = "breaking";
        provider = "unity_ads";
    }
}

/// <summary>
/// The three buy videos differ from the breaking ones only in engagementType and name.
/// </summary>
public class BuyMovesVideo : PlacementInfo {
    public BuyMovesVideo() {
        mediaType = "video";
        name = "buyMovesVideo";
        engagementType = "incentivized";
        provider = "unity_ads";
    }
}

public class BuyTimeVideo : PlacementInfo {
     public BuyTimeVideo() {
        mediaType = "video";
        name = "buyTimeVideo";
        engagementType = "incentivized";
        provider = "unity_ads";
    }
}

public class BuyEnergyVideo : PlacementInfo {
    public BuyEnergyVideo() {
        mediaType = "video";
        name = "buyEnergyVideo";
        engagementType = "incentivized";
        provider = "unity_ads";
    }
}
