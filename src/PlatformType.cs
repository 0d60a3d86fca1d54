/// <summary>
/// A water platform: a trunk, or a vehicle that faces its row direction.
/// </summary>
public enum PlatformType
{
    Trunk,
    Vehicle
}
