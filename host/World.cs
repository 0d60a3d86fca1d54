using UnityEngine;

public static partial class Scenes
{
    static void BuildWorld()
    {
    }
    static void WireWorld()
    {
    }
}

public static partial class Assets
{
    static void BuildWorlds()
    {
    }
}
