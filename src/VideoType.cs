/// <summary>
/// What a rewarded video pays for. NONE is the default of AdsManager.ShowVideo.
/// </summary>
public enum VideoType
{
    NONE,
    SKINCHALLENGE,
    SECRETSKIN,
    DIAMONDS,
    UNLOCKPACK,
    COMPLETEQUEST,
    EDITSKIN,
    ONLINEREWARD,
    DUPLICATE
}
