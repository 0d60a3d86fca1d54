/// <summary>
/// Page ids passed to MenuManager.ShowMenu: MENU is the online page, where a duel returns to.
/// </summary>
public enum MenuType
{
    MENU = 1,
    PLAYING = 2,
    SKINS = 3
}
