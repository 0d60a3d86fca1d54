/// <summary>
/// Dinosaur is zero and the default; Crowd is one.
/// </summary>
public enum StampedeType
{
    Dinosaur,
    Crowd
}
