/// <summary>
/// Four values, 0 to 3; DIAMOND is zero and the default.
/// </summary>
public enum PickUpType
{
    DIAMOND,
    DIAMOND_PACK,
    HEALTH,
    QUEST_ITEM
}
