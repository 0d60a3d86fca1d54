/// <summary>
/// A number in server data ("map", "W", pack "worldid"), in PlayerPrefs keys and the shop page index,
/// so the values run from 0 without gaps.
/// </summary>
public enum WorldType
{
    GREEN_MOUNTAIN = 0,
    SNOW_MOUNTAIN = 1,
    INFERNO = 2,
    CANDY = 3,
    FUTURISTIC = 4,
    TRIBAL = 5,
    STADIO = 6,
    APOCALIPSYS = 7,
    CITY = 8,
    THEME_PARK = 9,
    TRAINING = 10
}
