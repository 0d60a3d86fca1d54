/// <summary>
/// BuildMenu makes one hand_ reference point for each of these three values.
/// </summary>
public enum HandPosition
{
    CENTER,
    POWER_BUTTON,
    USE_MACHINE
}
