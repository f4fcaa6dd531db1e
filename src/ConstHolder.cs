/// <summary>
/// Holds the TalkingData analytics app ID and channel string as compile-time constants.
/// </summary>
public static class ConstHolder
{
    public const string TalkingDataID = "YOUR_TALKINGDATA_APP_ID";
    public const string TalkingDataChannel = "CN_YX";
}
