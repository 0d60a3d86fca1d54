/// <summary>
/// Page ids for MenuManager.ChangeWindow, which takes an int.
/// </summary>
public static class MenuWindow
{
    public const int Play = 2;
}
