/// <summary>
/// Written to and read from the terrain JSON as a number (row "t"). Tutorial rows are written with
/// t = 1 and are grass, so TERRAIN = 1. Names shared with TerrainBlockType keep the same number.
/// </summary>
public enum TerrainRowType
{
    TERRAIN = 1,
    WATER = 2,
    ROAD = 3,
    RAIL = 4,
    STAMPEDE = 5,
    BRIDGE = 6,
    ENEMIE = 7
}
