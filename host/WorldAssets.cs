using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Assets;

// The worlds as the editor would hold them: one WorldData per WorldType, each with its row data
// (a BasicRowData subclass per row type it uses), floor blocks, obstacles, details and mountains.
// Curves run over the generator's row index (0-300), so rows get busier as a run goes on.
public static partial class Assets
{
    public static readonly List<WorldData> WorldList = new List<WorldData>();
    public static readonly List<PoolData> FenberioPrefabs = new List<PoolData>();

    static void BuildWorlds()
    {
        WorldList.Clear();
        FenberioPrefabs.Clear();
        WorldPools.Build();
        foreach (WorldType w in Enum.GetValues(typeof(WorldType))) WorldList.Add(Worlds.World(w));
    }

    // A curve through (time, value) pairs.
    public static AnimationCurve Curve(params float[] tv)
        => new AnimationCurve(Enumerable.Range(0, tv.Length / 2).Select(i => new Keyframe(tv[2 * i], tv[2 * i + 1])).ToArray());
}

// The data of one world.
static class Worlds
{
    // The rows each world uses besides grass, road, river and rail; which worlds have a side water.
    static readonly Dictionary<WorldType, TerrainRowType[]> extraRows = new Dictionary<WorldType, TerrainRowType[]>
    {
        [WorldType.SNOW_MOUNTAIN] = new[] { TerrainRowType.BRIDGE },
        [WorldType.TRIBAL] = new[] { TerrainRowType.STAMPEDE, TerrainRowType.ENEMIE },
        [WorldType.STADIO] = new[] { TerrainRowType.STAMPEDE },
        [WorldType.APOCALIPSYS] = new[] { TerrainRowType.ENEMIE },
        [WorldType.CITY] = new[] { TerrainRowType.BRIDGE },
    };
    static readonly WorldType[] sideWater = { WorldType.CITY, WorldType.APOCALIPSYS, WorldType.TRIBAL };

    // Day light colour of each world (its night is a darker blue-shifted copy).
    static readonly Dictionary<WorldType, Color> tint = new Dictionary<WorldType, Color>
    {
        [WorldType.GREEN_MOUNTAIN] = new Color(0.85f, 1f, 0.8f),
        [WorldType.SNOW_MOUNTAIN] = new Color(0.9f, 0.95f, 1f),
        [WorldType.INFERNO] = new Color(1f, 0.6f, 0.45f),
        [WorldType.CANDY] = new Color(1f, 0.85f, 0.95f),
        [WorldType.FUTURISTIC] = new Color(0.7f, 0.85f, 1f),
        [WorldType.TRIBAL] = new Color(0.95f, 0.9f, 0.7f),
        [WorldType.STADIO] = new Color(1f, 1f, 0.9f),
        [WorldType.APOCALIPSYS] = new Color(0.85f, 0.75f, 0.6f),
        [WorldType.CITY] = new Color(0.95f, 0.95f, 0.95f),
        [WorldType.THEME_PARK] = new Color(1f, 0.9f, 0.8f),
        [WorldType.TRAINING] = new Color(1f, 1f, 1f),
    };

    public static WorldData World(WorldType w)
    {
        var d = ScriptableObject.CreateInstance<WorldData>();
        string n = w.ToString().ToLowerInvariant();
        d.name = n;
        d.world = w;
        d.backgroundMusic = Art.Sound(n + "_music", 60f);
        d.diffuse_material = Art.Material(n + "_diffuse");
        d.diffuse_trans_material = Art.Material(n + "_diffuse_trans");
        d.riverMaterial = Art.Material(n + "_river");
        d.riverMaterial.mainTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
        Color day = tint[w], night = new Color(day.r * 0.35f, day.g * 0.4f, day.b * 0.6f);
        d.sideColorLight_day = day;
        d.frontColorLight_day = Color.white;
        d.detailsColor_day = new Color(1f, 1f, 1f, 0.8f);
        d.sideColorLight_night = night;
        d.frontColorLight_night = new Color(0.4f, 0.45f, 0.7f);
        d.detailsColor_night = new Color(0.5f, 0.5f, 0.7f, 0.8f);
        d.pickupSprite = Art.Sprite(n + "_pickup");
        d.medalSprite = Art.Sprite(n + "_medal");
        d.pickUpName = "pickup_" + n;
        d.hasSideWater = sideWater.Contains(w);
        d.waterHeight = -0.3f;
        d.riverXPosition = 4f;
        d.waterSideParticlesColors = new Gradient();
        d.smallwaterSideParticlesStartColor = Color.white;
        d.smallwaterSideParticlesEndColor = new Color(0.7f, 0.85f, 1f);
        d.iOS_leaderboardID = "ios_record_" + n;
        d.android_leaderboardID = "android_record_" + n;

        var types = new List<TerrainRowType> { TerrainRowType.TERRAIN, TerrainRowType.ROAD, TerrainRowType.WATER, TerrainRowType.RAIL };
        if (extraRows.TryGetValue(w, out var extra)) types.AddRange(extra);
        int mountainID = 0;
        d.rows = types.Select(t => Row(w, t, ref mountainID)).ToList();
        d.blocks = types.Select(t => new WorldBlockData { rowType = t, blocks = Floors(n, t) }).ToList();

        // Obstacles: a common one anywhere, a rarer one anywhere, a big one only at the edges further on.
        d.obstacles = new List<WorldObstacleData>
        {
            Obstacle(0, n + "_tree", WorldObstaclePriority.NORMAL, AllBands, 0, 1.2f),
            Obstacle(1, n + "_rock", WorldObstaclePriority.LOW, AllBands, 0, 0.6f),
            Obstacle(2, n + "_big", WorldObstaclePriority.HIGH, WorldObstaclePosition.LEFT | WorldObstaclePosition.RIGHT, 20, 2f),
        };
        if (w == WorldType.APOCALIPSYS || w == WorldType.TRAINING)
        {
            // Obstacles of these worlds carry a pooled effect (fire, a target's sparks).
            d.obstacles[0].hasParticles = true;
            d.obstacles[0].particlesName = w == WorldType.APOCALIPSYS ? "obstacleFire" : "trainingSparks";
            d.obstacles[0].particlesOffset = new Vector3(0f, 1f, 0f);
        }
        d.details = new List<WorldDetailData>
        {
            Detail(0, n + "_flowers", WorldDetailPriority.NORMAL, false),
            Detail(1, n + "_stones", WorldDetailPriority.LOW, true),
            Detail(2, n + "_mushroom", WorldDetailPriority.HIGH, true),
        };

        d.mountainType = MountainType.CLASSIC;
        d.mountainRemoveDistance = 2;
        d.minDistanceBetweenMountains = 1f;
        d.maxDistanceBetweenMountains = 3f;
        d.mountainObstacles = new List<WorldObstacleData> { Obstacle(0, n + "_peak", WorldObstaclePriority.NORMAL, AllBands, 0, 0f, 3f) };

        // Chances in percent per block: creepers from row 30, gems from the start, quest items in stories.
        d.creepersCurve = Curve(0f, 0f, 30f, 0.5f, 300f, 2f);
        d.diamondsCurve = Curve(0f, 3f, 300f, 5f);
        d.questPickUpCurve = Curve(0f, 4f, 300f, 6f);
        return d;
    }

    const WorldObstaclePosition AllBands = WorldObstaclePosition.LEFT | WorldObstaclePosition.CENTER | WorldObstaclePosition.RIGHT;

    // Row settings per type: first row index, priority (start, end), stack, grass after it, and
    // how long it may stay away; moving rows add speeds, obstacles and their spacing.
    static BasicRowData Row(WorldType w, TerrainRowType t, ref int mountainID)
    {
        BasicRowData r;
        switch (t)
        {
            case TerrainRowType.TERRAIN:
                var grass = ScriptableObject.CreateInstance<TerrainRowData>();
                grass.maxStackRows = Curve(0f, 4f, 300f, 2f);
                r = Fill(grass, t, 0, 100, 100, 1, 3, 0, 0, 2);
                break;
            case TerrainRowType.ROAD:
                var road = Dynamic<RoadRowData>(new[] { 1.5f, 2.5f, 3.5f }, 3f, 3f, 10f, RoadVehicles(w));
                r = Fill(road, t, 8, 55, 75, 1, 3, 1, 70, 6);
                break;
            case TerrainRowType.WATER:
                var river = Dynamic<WaterRowData>(new[] { 1f, 1.5f, 2f }, 1.5f, 2f, 10f, new DynamicObstacleData { size = 3, poolType = PoolItemType.TRUNK_DEFAULT });
                river.fallRiverClipName = "splash";
                river.fallRiverEffectName = "waterEffect";
                river.onExplodePlatformParticles = "miniExplosionWithWater";
                r = Fill(river, t, 10, 40, 60, 1, 3, 1, 80, 10);
                break;
            case TerrainRowType.RAIL:
                var rail = Dynamic<RailRowData>(new[] { 14f, 16f, 18f }, 60f, 20f, 10f,
                    new DynamicObstacleData { size = 8, prefab_name = w == WorldType.THEME_PARK ? "themeParkTrain" : "train" });
                r = Fill(rail, t, 15, 25, 45, 1, 2, 1, 90, 14);
                break;
            case TerrainRowType.STAMPEDE:
                // Only the inner rows of a run of three carry a herd, so runs are three or four long.
                var herd = Dynamic<StampedeRowData>(new[] { 6f, 7f, 8f }, 30f, 10f, 12f,
                    new DynamicObstacleData { size = 3, prefab_name = w == WorldType.STADIO ? "crowd" : "dinosaur" });
                r = Fill(herd, t, 20, 20, 35, 3, 2, 2, 100, 25);
                break;
            case TerrainRowType.BRIDGE:
                r = Fill(ScriptableObject.CreateInstance<BridgeRowData>(), t, 25, 20, 30, 1, 1, 1, 100, 30);
                // A bridge row never follows a river, so its crossings always lead somewhere.
                r.forbiddenRules = new List<RowRule> { new RowRule(RowPosition.BEFORE, TerrainRowType.WATER) };
                break;
            default:
                var enemies = ScriptableObject.CreateInstance<EnemieRowData>();
                // A kraken's attack lasts its rise, its "hit" clip and its fall; a saucer's its
                // descent, its wait and its climb.
                enemies.enemies = new List<EnemieData> { w == WorldType.TRIBAL
                    ? new EnemieData { id = 0, attackDuration = 1f + 2.04f + 1f, prefab_name = "kraken" }
                    : new EnemieData { id = 0, attackDuration = 1f + 1.5f + 1f, prefab_name = "ovni" } };
                enemies.loopTime = 20f;
                r = Fill(enemies, t, 20, 20, 35, 1, 1, 1, 100, 20);
                break;
        }
        r.name = w.ToString().ToLowerInvariant() + "_" + t.ToString().ToLowerInvariant();
        // The scenery beside the row: a pair of hills, and for grass a single one on the left now and then.
        r.mountains = new List<WorldMountainData> { Mountain(mountainID++, t, WorldMountainSide.LEFT | WorldMountainSide.RIGHT, WorldMountainPriority.NORMAL) };
        if (t == TerrainRowType.TERRAIN) r.mountains.Add(Mountain(mountainID++, t, WorldMountainSide.LEFT, WorldMountainPriority.HIGH));
        return r;
    }

    static BasicRowData Fill(BasicRowData r, TerrainRowType t, int minZ, float p0, float p1, int minRows, float stack, float relax, float relaxChance, float maxAway)
    {
        r.type = t;
        r.minZ = minZ;
        r.priorityCurve = Curve(0f, p0, 300f, p1);
        r.minRowAmount = minRows;
        r.rowStackAmountCurve = Curve(0f, stack, 300f, stack);
        r.relaxDistanceCurve = Curve(0f, relax, 300f, relax);
        r.relaxDistancePriorityCurve = Curve(0f, relaxChance, 300f, relaxChance);
        r.maxDistanceWithoutAppearCurve = Curve(0f, maxAway, 300f, maxAway);
        return r;
    }

    static T Dynamic<T>(float[] speeds, float gap, float extraGap, float loop, params DynamicObstacleData[] obstacles) where T : DynamicRowData
    {
        var r = ScriptableObject.CreateInstance<T>();
        r.speedOptions = speeds.ToList();
        r.obstacles = obstacles.ToList();
        r.distanceBetweenObstacles = Curve(0f, gap, 300f, gap * 0.8f);
        r.extraDistanceBetweenObstacles = extraGap;
        r.loopTime = loop;
        return r;
    }

    // Cars and trucks everywhere; the worlds whose wagons have a model of their own get wagons too.
    static DynamicObstacleData[] RoadVehicles(WorldType w)
    {
        var list = new List<DynamicObstacleData> { new DynamicObstacleData { size = 1, prefab_name = "car" }, new DynamicObstacleData { size = 2, prefab_name = "truck" } };
        if (w == WorldType.INFERNO || w == WorldType.THEME_PARK) list.Add(new DynamicObstacleData { size = 3, prefab_name = "wagon" });
        return list.ToArray();
    }

    // Floor pieces: grass and road have border pieces; the other rows a centre piece (edges for
    // herds and enemy rows).
    static List<WorldFloorData> Floors(string world, TerrainRowType t)
    {
        var positions = t == TerrainRowType.TERRAIN || t == TerrainRowType.ROAD ? (FloorBlockPosition[])Enum.GetValues(typeof(FloorBlockPosition))
            : t == TerrainRowType.STAMPEDE || t == TerrainRowType.ENEMIE ? new[] { FloorBlockPosition.CENTER, FloorBlockPosition.LEFT, FloorBlockPosition.RIGHT }
            : new[] { FloorBlockPosition.CENTER };
        return positions.Select(p =>
        {
            var f = ScriptableObject.CreateInstance<WorldFloorData>();
            f.position = p;
            f.mesh = Mesh(world + "_" + t + "_" + p, 1f);
            return f;
        }).ToList();
    }

    public static Mesh Mesh(string name, float height) => new Mesh { name = name.ToLowerInvariant(), bounds = new Bounds(Vector3.zero, new Vector3(1f, height, 1f)) };

    static WorldObstacleData Obstacle(int id, string name, WorldObstaclePriority priority, WorldObstaclePosition bands, int minRow, float height, float meshHeight = 1f)
    {
        var o = ScriptableObject.CreateInstance<WorldObstacleData>();
        o.obstacleID = id;
        o.name = o.obstacleName = name;
        o.mesh = Mesh(name, meshHeight);
        o.priority = priority;
        o.positions = bands;
        o.minRow = minRow;
        o.height = height / 2f;
        o.randomAngle = true;
        o.angles = new List<float> { 0f, 90f, 180f, 270f };
        return o;
    }

    static WorldDetailData Detail(int id, string name, WorldDetailPriority priority, bool diffuse)
    {
        var d = ScriptableObject.CreateInstance<WorldDetailData>();
        d.detailID = id;
        d.name = d.detailName = name;
        d.mesh = Mesh(name, 0.3f);
        d.priority = priority;
        d.useDiffuse = diffuse;
        d.height = 0.5f;
        d.randomAngle = true;
        d.angles = new List<float> { 0f, 45f, 90f };
        return d;
    }

    static WorldMountainData Mountain(int id, TerrainRowType t, WorldMountainSide sides, WorldMountainPriority priority)
    {
        var m = ScriptableObject.CreateInstance<WorldMountainData>();
        m.mountainID = id;
        m.name = "mountain_" + id;
        m.arquitecture = t;
        m.mountainSide = sides;
        m.priority = priority;
        m.size = 1f;
        m.leftMountainName = "mountainLeft";
        m.rightMountainName = "mountainRight";
        m.leftOffset = new Vector3(-1f, 0f, 0f);
        m.rightOffset = new Vector3(1f, 0f, 0f);
        return m;
    }
}
