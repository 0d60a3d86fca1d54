/// <summary>
/// The blast radius of Block.BreakBlock. A huge creeper blows up as BIG (CREEPER) and a plain one
/// one block around it (ONE), so that it reaches the player it chased.
/// </summary>
public enum BREAK_SIZE
{
    BIG,
    MEDIUM,
    LITTLE,
    BLOCK,
    CREEPER = BIG,
    ONE = LITTLE
}
