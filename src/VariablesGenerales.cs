/// <summary>
/// Global state shared across scenes: the mode of the current run, Normal until a menu, the
/// training or an online duel sets another.
/// </summary>
public static class VariablesGenerales
{
	public static GameType gameType = GameType.Normal;
}
