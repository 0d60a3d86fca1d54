/// <summary>
/// AudioManager group names, used through ToString().
/// </summary>
public enum ClipCategoryName
{
    Characters,
    Effects,
    ambient
}
