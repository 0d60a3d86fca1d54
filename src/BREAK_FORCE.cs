/// <summary>
/// What a blast breaks besides the blocks: tested bit by bit with &amp;.
/// </summary>
[System.Flags]
public enum BREAK_FORCE
{
    OBSTACLES = 1,
    CREEPERS = 2,
    TRUNKS = 4,
    VEHICLES = 8,
    HOLES = 16,
    ALL_OBSTACLES = OBSTACLES | TRUNKS | VEHICLES,
    ALL_OBSTACLES_AND_ALL_ENEMIES = ALL_OBSTACLES | CREEPERS,
    ALL_AND_HOLES = ALL_OBSTACLES_AND_ALL_ENEMIES | HOLES
}
