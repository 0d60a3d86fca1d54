/// <summary>
/// FLOOR is zero and the default, OBSTACLE is one and DETAIL is two.
/// </summary>
public enum WorldItemType
{
    FLOOR,
    OBSTACLE,
    DETAIL
}
