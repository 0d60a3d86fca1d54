using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The game scene's world: terrain, players, camera, lights, and the managers of rows, pools, pick-ups
// and creepers, with the Inspector fields their jobs read. The data they use is built once in
// WorldAssets.cs (worlds) and WorldPools.cs (pooled prefabs).
public static partial class Scenes
{
    static void BuildWorld()
    {
        // Input: the swipe area, shown and hidden by GameController while a run lasts.
        var game = Art.Obj<GameController>("GameController");
        var swipe = WorldUI("SwipeArea", null);
        swipe.AddComponent<CrossyDirectionController>();
        game.dirController = swipe;
        Art.Obj<CrossyControlInput>("CrossyControlInput");

        // Terrain: the worlds, their ambient effects and the side waters of the worlds that have them.
        var terrain = Art.Obj<TerrainGenerator>("TerrainGenerator");
        terrain.worlds = new List<WorldData>(Assets.WorldList);
        // The scene was saved with the first world current, which the menu reads before InitScene.
        terrain.currentWorld = terrain.worlds[0];
        terrain.snowFlakes = Art.Obj<ParticleSystem>("SnowFlakes", null, false).gameObject;
        terrain.cookiesFlakes = Art.Obj<ParticleSystem>("CookiesFlakes", null, false).gameObject;
        terrain.cityWater = SideWater(terrain, WorldType.CITY);
        terrain.apocalipsisWater = SideWater(terrain, WorldType.APOCALIPSYS);
        terrain.tribalWater = SideWater(terrain, WorldType.TRIBAL);
        var legacy = Art.Obj<TerrainsManager>("TerrainsManager");
        legacy.snowFlakes = terrain.snowFlakes;
        legacy.cookiesFlakes = terrain.cookiesFlakes;

        // Players: the local one and the duel's opponent (shown by the versus window only).
        var players = Art.Obj<PlayersManager>("PlayersManager");
        players.player = Walker<CrossyLocal>("Player", true);
        players.player.gameObject.tag = "Player";
        players.opponent = Walker<CrossyOnline>("Opponent", false);
        players.opponent.nameObject = Art.Obj<TextMesh>("OpponentName").transform;

        // The main camera, orthographic as the game zooms it (DOOrthoSize, 3.4 in play), above and behind
        // the start row, looking down at the lanes: a tap's ray along its forward meets the tapped block.
        // The player shows in the middle of the view at the start, lower as the camera gains on it, and
        // leaves it at the bottom once the camera has passed it by about 1.8 rows (the game's focus parks
        // it 2 rows behind).
        var cam = Art.Obj<Camera>("Main Camera");
        cam.gameObject.tag = "MainCamera";
        cam.orthographic = true;
        cam.orthographicSize = 3.4f;
        cam.transform.position = new Vector3(4.5f, 6f, 1.1f);
        cam.transform.rotation = Quaternion.Euler(58f, 0f, 0f);
        var follow = cam.gameObject.AddComponent<CameraMovement>();
        // Speed by the player's height in the view: a creep when low (1.6 rows ahead of the camera), a
        // rush when far ahead.
        follow.velocityFollowByDistance = Assets.Curve(0.268f, 0.3f, 0.631f, 0.6f, 0.94f, 1.5f, 1.579f, 3.5f, 7.398f, 8f);
        follow.clampMinFromStartPosition = 1f;
        follow.clampMaxFromStartPosition = 1f;

        var weather = Art.Obj<WeatherController>("WeatherController");
        weather.sideLight = Art.Obj<Light>("SideLight");
        weather.frontLight = Art.Obj<Light>("FrontLight");
        Art.Obj<ClimaController>("ClimaController");

        // Rows, pools, pick-ups and creepers.
        Art.Obj<VehiclesManager>("VehiclesManager");
        Art.Obj<PlatformManager>("PlatformManager");
        Art.Obj<EnemiesManager>("EnemiesManager");
        Art.Obj<CreeperManager>("CreeperManager");
        Art.Obj<OnlineCreeperModeManager>("OnlineCreeperModeManager");
        Art.Obj<FenberioPool>("FenberioPool").prefabs = new List<PoolData>(Assets.FenberioPrefabs);

        var pickUps = Art.Obj<PickUpsManager>("PickUpsManager");
        pickUps.pickUps = new List<PickUp>
        {
            new PickUp { type = PickUpType.DIAMOND, prefabName = "diamond", unitAmount = 1, audioClipName = "diamond" },
            new PickUp { type = PickUpType.DIAMOND_PACK, prefabName = "cage", unitAmount = 10, audioClipName = "diamond" },
            new PickUp { type = PickUpType.HEALTH, prefabName = "health", unitAmount = 1, audioClipName = "diamond" },
            new PickUp { type = PickUpType.QUEST_ITEM, prefabName = "questItem", unitAmount = 1, audioClipName = "diamond", scaleFactor = 1.2f },
        };
        pickUps.diamondSprite = Art.Sprite("diamond");
        pickUps.cageSprite = Art.Sprite("cage");
        pickUps.diamondMaterial = Art.Material("diamond");
        // The "+1" popup: its parent is moved to the taken gem, its first child shows the amount.
        var hud = WorldUI("WorldHUD", null).transform;
        var popup = WorldUI("TakeDiamondPopup", hud);
        pickUps.takeDiamondUI = WorldUI("TakeDiamond", popup.transform, false);
        pickUps.takeDiamondAnim = Art.Animation(pickUps.takeDiamondUI, ("takeDiamondAnim", 0.8f));
        Art.Text("Amount", pickUps.takeDiamondUI.transform);

        Art.Obj<DiamondsController>("DiamondsController");
        Art.Obj<MeteoritoController>("MeteoritoController").meteoritosOverLifeTime = Assets.Curve(0f, 20f, 100f, 12f, 400f, 6f);

        // Ambient sounds, muted with the sound setting.
        var rail = Art.Obj<RailSoundManager>("RailSoundManager");
        rail.railSound = Art.Sound("rail", 2f);
        rail.gameObject.AddComponent<AudioSource>().clip = rail.railSound;
        var water = Art.Obj<WaterSoundManager>("WaterSoundManager").gameObject.AddComponent<AudioSource>();
        water.clip = Art.Sound("water", 2f);
        water.loop = true;

        var transition = Art.Obj<TransitionController>("TransitionController");
        transition.sprite = Art.Obj("TransitionSprite", transition.transform);
        transition.collider = transition.gameObject.AddComponent<BoxCollider>();

        var unlock = Art.Obj<UnlockHelperManager>("UnlockHelperManager");
        unlock.unlockMessage = WorldUI("UnlockMessage", hud, false);
        unlock.messageLabel = Art.Text("Label", unlock.unlockMessage.transform);
        unlock.worldCamera = cam;
    }

    static void WireWorld()
    {
        // The unlock hint is placed through the HUD's 2D camera.
        var hud = Art.Find<HUDController>();
        if (hud != null) Art.Find<UnlockHelperManager>().uiCamera = hud.camera2D;
    }

    // A UI object (RectTransform) for pieces that are not Graphics.
    static GameObject WorldUI(string name, Transform parent, bool active = true)
    {
        var g = Art.Obj(name, parent, active);
        g.AddComponent<RectTransform>();
        return g;
    }

    // A character on the grid: its hop collider and its controller.
    static T Walker<T>(string name, bool active) where T : CrossyController
    {
        var g = Art.Obj(name, null, active);
        var box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(0.6f, 0.7f, 0.6f);
        return g.AddComponent<T>();
    }

    // The water beside the terrain of a world that has one, moved along with the rows.
    static GameObject SideWater(TerrainGenerator terrain, WorldType world)
    {
        var g = Art.Obj("SideWater_" + world, null, false);
        g.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "sideWater" };
        g.AddComponent<MeshRenderer>().sharedMaterial = Art.Material("sideWater_" + world);
        terrain.waters.Add(new WaterByTerrain { world = world, water = g });
        return g;
    }
}
