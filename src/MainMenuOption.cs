/// <summary>
/// The page of a main menu window, in the order of the page ids (MenuManager.menuWindows).
/// </summary>
public enum MainMenuOption
{
    SHOP = 0,
    ONLINE = 1,
    PLAY = 2,
    SKINS = 3
}
