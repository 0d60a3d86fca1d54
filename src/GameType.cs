/// <summary>
/// The mode of the current run. Normal must be 0: default(GameType) stands for it
/// (DuplicateDiamondsBanner). Classic is another name for Normal (MenuManager.ShowDiamonds).
/// </summary>
public enum GameType
{
    Normal = 0,
    History,
    OnlineChallenge,
    SkinChallenge,
    Classic = Normal
}
