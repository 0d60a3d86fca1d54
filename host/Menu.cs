using UnityEngine;

public static partial class Scenes
{
    static void BuildMenu()
    {
    }
    static void WireMenu()
    {
    }
}

public static partial class Assets
{
    static void BuildAudio()
    {
    }
}
