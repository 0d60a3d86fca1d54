using UnityEngine;

public static partial class Scenes
{
    static void BuildOnline()
    {
    }
    static void WireOnline()
    {
    }
}
