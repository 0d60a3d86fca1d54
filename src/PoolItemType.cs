/// <summary>
/// The kinds of FenberioPool: grass cubes, and the obstacle, detail and trunk models that the
/// world data names.
/// </summary>
public enum PoolItemType
{
    GRASS_CUBE,
    OBSTACLE_DEFAULT,
    DETAIL_DEFAULT,
    TRUNK_DEFAULT
}
