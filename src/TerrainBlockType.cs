/// <summary>
/// Written to and read from the terrain JSON as a number (block "t"). BuildRowBridge fixes
/// WATER = 2 and BRIDGE = 6, and starts no bridge above a block 7, which is an obstacle.
/// A row without blocks reads as 0, which matches no named type.
/// </summary>
public enum TerrainBlockType
{
    TERRAIN = 1,
    WATER = 2,
    ROAD = 3,
    RAIL = 4,
    STAMPEDE = 5,
    BRIDGE = 6,
    OBSTACLE = 7,
    DETAIL = 8,
    CATAPULT = 9,
    ENEMIE = 10
}
