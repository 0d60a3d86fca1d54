/// <summary>
/// AudioManager clip names, used through ToString().
/// </summary>
public enum ClipClips
{
    maui,
    createBubble,
    breakBubble,
    apeStep,
    apeGrow,
    rasenganAttack,
    crowd
}
