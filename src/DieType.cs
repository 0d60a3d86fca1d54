/// <summary>
/// Twelve values numbered 0 to 11 in order; OUTOFRIVER is the default.
/// </summary>
public enum DieType
{
    OUTOFRIVER,
    WAGON,
    CAR,
    TRAIN,
    DINOSAUR,
    FALLWATER,
    FALLHOLE,
    KRAKEN,
    OVNI,
    SCREEN,
    CREEPER,
    METEORITE
}
