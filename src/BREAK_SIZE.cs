/// <summary>
/// The blast radius of Block.BreakBlock. A huge creeper blows up as BIG (CREEPER) and a plain one
/// only its own block (ONE).
/// </summary>
public enum BREAK_SIZE
{
    BIG,
    MEDIUM,
    LITTLE,
    BLOCK,
    CREEPER = BIG,
    ONE = BLOCK
}
