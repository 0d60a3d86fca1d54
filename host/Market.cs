using UnityEngine;

public static partial class Scenes
{
    static void BuildMarket()
    {
    }
    static void WireMarket()
    {
    }
}

public static partial class Assets
{
    static void BuildSkins()
    {
    }
}
