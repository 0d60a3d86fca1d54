using UnityEngine;

// The two scenes of the game, built from the real classes: 0 is the loader (the objects that last across
// loads), 1 the game. Each part builds its objects first, then wires what it takes from the other parts,
// all inside one scene load, so that Awake and OnEnable see the fields set.
public static partial class Scenes
{
    public static string ServerUrl;

    public static void Build(int scene)
    {
        EngineHost.Load(() =>
        {
            if (scene == 0)
            {
                BuildLoader();
                return;
            }
            BuildWorld();
            BuildMarket();
            BuildMenu();
            BuildOnline();
            WireWorld();
            WireMarket();
            WireMenu();
            WireOnline();
        });
    }
}

// The data assets the editor would hold (worlds, skins, pools, sounds), built once, kept across loads and
// registered with Resources where the game loads them by name.
public static partial class Assets
{
    public static void Build()
    {
        BuildWorlds();
        BuildSkins();
        BuildAudio();
    }
}
