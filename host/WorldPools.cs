using System.Collections.Generic;
using UnityEngine;
using static Assets;

// The pooled prefabs of the world: FenberioPool's (one per PoolItemType: grass cube, obstacle, detail,
// log) and PoolManager's (registered with Resources under each name the game spawns), each with the
// components, children, colliders, tags and clips the code reads on its copies.
static class WorldPools
{
    // The layer of the terrain's blocks, the one the tap-to-target powers cast their ray on.
    public const int BlockLayer = 8;

    public static void Build()
    {
        // FenberioPool: the terrain pieces.
        var cube = Typed("Block", PoolItemType.GRASS_CUBE);
        var block = cube.AddComponent<Block>();
        cube.layer = BlockLayer;
        (block.meshFilter, block.meshRenderer) = Shape(cube, "cube");
        // The cube below its top (y 0), and up to the height of what stands and flies over it (the
        // characters and their shots, 0.5 above the top), which its trigger meets.
        Box(cube, new Vector3(1f, 1.5f, 1f), new Vector3(0f, -0.25f, 0f));
        Art.Animation(cube, ("GrowCube", 0.3f));
        Element<WorldObstacle>(Typed("Obstacle", PoolItemType.OBSTACLE_DEFAULT));
        Element<WorldDetail>(Typed("Detail", PoolItemType.DETAIL_DEFAULT));
        Log();

        // Scenery beside and under the rows.
        Element<WorldElement>(Pool("behindBuildingAll"));
        Element<WorldElement>(Pool("behindBuilding"));
        Element<WorldElement>(Pool("riverForBridges"));
        foreach (var name in new[] { "mountainLeft", "mountainRight" })
        {
            var hill = Pool(name);
            Shape(hill, name);
            hill.AddComponent<WorldMountain>();
        }
        var river = Element<RiverComponent>(Pool("river"));
        river.effect1 = Particles("BankEffect1", river.transform, true).transform;
        river.effect2 = Particles("BankEffect2", river.transform, true).transform;

        // Road and rail traffic; the player's collider tells them apart by tag.
        Car("car", 1);
        Car("truck", 2);
        Wagon();
        Train("train");
        Train("themeParkTrain");
        Herd<DinosaurBehaviour>("dinosaur", StampedeType.Dinosaur);
        Herd<CrowdedStampedeBehaviour>("crowd", StampedeType.Crowd);
        Shape(Pool("liebre"), "liebre");
        Shape(Pool("cc_Park_sillas_cable"), "cable");
        var lights = Pool("semaforo");
        Art.Animation(lights, ("idle", 1f), ("red", 0.5f));
        lights.AddComponent<SemaphoreBehaviour>();
        Sound("Audio", lights.transform, "semaforo");
        var sign = Pool("CartelPark");
        Art.Animation(Child("Animation", sign.transform), ("alert", 2f));
        Sound("Audio", sign.transform, "cartel");
        sign.AddComponent<CartelBehaviour>();
        var topRails = Pool("trainRail");
        Particles("Particles", topRails.transform, false);
        Sound("Audio", topRails.transform, "trainAlert");

        // Enemies of the tribal (kraken) and apocalypse (saucer) worlds.
        var kraken = Pool("kraken");
        Shape(kraken, "kraken");
        var krakenBehaviour = kraken.AddComponent<KrakenBehaviour>();
        krakenBehaviour.anim = Art.Animation(kraken, ("hit", 2.04f));
        krakenBehaviour.cols = new List<Collider> { Box(kraken, new Vector3(9f, 1f, 1f), new Vector3(0f, 0.5f, 0f)) };
        var ovni = Pool("ovni");
        Shape(ovni, "ovni");
        var saucer = ovni.AddComponent<OvniBehaviour>();
        saucer.anim = Art.Animation(ovni, ("abduction", 1.5f));
        saucer.laser = Child("Laser", ovni.transform).transform;
        Shape(Child("Beam", saucer.laser), "laser");

        // Pick-ups: the pooled root, and a first child that is taken on touch.
        foreach (var name in new[] { "diamond", "cage", "health", "questItem" })
        {
            var item = Child("Item", Pool(name).transform);
            item.AddComponent<PickUpBehaviour>();
            Shape(item, name);
            Box(item, new Vector3(0.5f, 0.5f, 0.5f), new Vector3(0f, 0.45f, 0f));
        }

        // Creepers and the online mode's flying heads.
        Creeper();
        var head = Pool("creeperHead");
        head.AddComponent<CreeperHeadBehaviour>();
        Art.Animation(head, ("fly", 3f));
        head.AddComponent<AutoPoolByAnimation>();
        var meteor = Child("Meteor", Pool("meteorito").transform);
        meteor.AddComponent<MeteoritoBehaviour>();
        Events(Art.Animation(meteor, ("fall", 2f)), "OnMeteoritoFall");

        // Catapults: the launcher, whose arm (CatapultAnimation) takes the launch clip's end event, and the landing.
        var catapult = Pool("Catapult");
        var launcher = catapult.AddComponent<CatapultController>();
        Box(catapult, new Vector3(0.9f, 0.6f, 0.9f), new Vector3(0f, 0.3f, 0f));
        var arm = Child("Arm", catapult.transform);
        arm.AddComponent<CatapultAnimation>();
        launcher.anim = Events(Art.Animation(arm, ("launch", 1.5f)), "OnFinish");
        launcher.skinRoot = Child("SkinRoot", arm.transform).transform;
        var landing = Pool("CatapultFinal");
        Art.Animation(landing, ("drop", 0.8f));
        Child("Landing", landing.transform);

        // Sounds at a point, and the one-shot effects, which go back to the pool when their clip ends.
        var sound = Pool("customSoundAtPoint", false);
        sound.AddComponent<CustomPlaySound>().audio = sound.AddComponent<AudioSource>();
        foreach (var (name, length) in new[] { ("miniExplosion", 1f), ("creeperExplosion", 1.5f), ("hugeExplosion", 2f), ("bigExplosion", 2f),
            ("miniExplosionWithWater", 1f), ("explosion_effect", 1.5f), ("waterEffect", 1f), ("electricFlash", 0.5f), ("electricEffect", 1f),
            ("WinDiamondsEffect", 2f), ("skinBoughtFlakes", 2f), ("startOnlineParticles", 2f), ("InShockEffect", 3f), ("attack_player_effect", 1f) })
            Effect(name, length);
        // Obstacle effects last as long as their obstacle, which gives them back.
        Particles("Particles", Pool("obstacleFire").transform, true);
        Particles("Particles", Pool("trainingSparks").transform, true);
    }

    // An animation played by its user, whose default clip calls that function of its object's scripts at its end.
    static Animation Events(Animation anim, string function)
    {
        anim.playAutomatically = false;
        anim.clip.AddEvent(new AnimationEvent { time = anim.clip.length, functionName = function });
        return anim;
    }

    // A FenberioPool prefab of a type.
    static GameObject Typed(string name, PoolItemType type)
    {
        var g = Art.Prefab(name);
        g.AddComponent<PoolData>().type = type;
        FenberioPrefabs.Add(g.GetComponent<PoolData>());
        return g;
    }

    // A PoolManager prefab, found by its name.
    static GameObject Pool(string name, bool item = true)
    {
        var g = Art.Prefab(name);
        if (item) g.AddComponent<PoolItem>();
        Resources.Register(name, g);
        return g;
    }

    static GameObject Child(string name, Transform parent)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }

    // A blank model: its mesh and a renderer with its own material.
    static (MeshFilter, MeshRenderer) Shape(GameObject g, string mesh)
    {
        var filter = g.AddComponent<MeshFilter>();
        filter.sharedMesh = Worlds.Mesh(mesh, 1f);
        var renderer = g.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = Art.Material(mesh);
        return (filter, renderer);
    }

    static T Element<T>(GameObject g) where T : WorldElement
    {
        var e = g.AddComponent<T>();
        (e.meshFilter, e.meshRenderer) = Shape(g, g.name);
        return e;
    }

    static BoxCollider Box(GameObject g, Vector3 size, Vector3 center, string tag = null)
    {
        var box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.center = center;
        box.isTrigger = true;
        if (tag != null) g.tag = tag;
        return box;
    }

    // A particle system whose first child is a smaller one, each with a renderer and material.
    static ParticleSystem Particles(string name, Transform parent, bool loop)
    {
        var g = Child(name, parent);
        var ps = g.AddComponent<ParticleSystem>();
        var main = ps.main;
        main.loop = loop;
        g.AddComponent<ParticleSystemRenderer>().sharedMaterial = Art.Material(name);
        var small = Child("Small", g.transform);
        small.AddComponent<ParticleSystem>();
        small.AddComponent<ParticleSystemRenderer>().sharedMaterial = Art.Material(name + "_small");
        return ps;
    }

    static void Effect(string name, float length)
    {
        var g = Pool(name);
        Art.Animation(g, ("play", length));
        Particles("Particles", g.transform, false);
        g.AddComponent<AutoPoolByAnimation>();
    }

    static AudioSource Sound(string name, Transform parent, string clip)
    {
        var source = Child(name, parent).AddComponent<AudioSource>();
        source.clip = Art.Sound(clip, 1.5f);
        return source;
    }

    // The log of the rivers: root (PlatformBehaviour) -> "Blocks" -> three blocks the player stands on.
    static void Log()
    {
        var log = Typed("Log", PoolItemType.TRUNK_DEFAULT);
        var platform = log.AddComponent<PlatformBehaviour>();
        platform.type = PlatformType.Trunk;
        platform.baseHeight = 0.4f;
        platform.onJumpEase_Press = Curve(0f, 0f, 1f, 1f);
        platform.onJumpEase_Release = Curve(0f, 0f, 1f, 1f);
        var blocks = Child("Blocks", log.transform).transform;
        for (int i = 0; i < 3; i++)
        {
            var b = Element<PlatformBlockBehaviour>(Child("Block" + i, blocks));
            b.transform.localPosition = new Vector3(i - 1, 0f, 0f);
            b.id = i;
            platform.blocks.Add(b);
        }
    }

    static void Car(string name, int size)
    {
        var g = Pool(name);
        var car = Element<CarBehaviour>(g);
        car.vehicleType = VehicleType.Car;
        car.size = size;
        Box(g, new Vector3(size - 0.1f, 0.8f, 0.8f), Vector3.zero, "vehicle");
    }

    // The road wagon: a model per world that has one, the first being the one of the others.
    static void Wagon()
    {
        var g = Pool("wagon");
        var wagon = g.AddComponent<WagonBehaviour>();
        wagon.vehicleType = VehicleType.Wagon;
        wagon.size = 3;
        Box(g, new Vector3(2.9f, 0.8f, 0.8f), Vector3.zero, "vehicle");
        foreach (var world in new[] { WorldType.GREEN_MOUNTAIN, WorldType.INFERNO, WorldType.THEME_PARK })
        {
            var model = Element<WorldWagonType>(Child("Wagon_" + world, g.transform));
            model.world = world;
            wagon.wagons.Add(model);
        }
    }

    // A train: its body is tagged "Train" and its leading child "TrainFront" (the child sits at local
    // -x, which the rotation by travel direction turns to the front).
    static void Train(string name)
    {
        var g = Pool(name);
        var train = name == "themeParkTrain" ? g.AddComponent<ThemeParkTrainBehaviour>() : g.AddComponent<TrainBehaviour>();
        train.vehicleType = VehicleType.Train;
        train.size = 8;
        train.height = 1f;
        (train.meshFilter, train.meshRenderer) = Shape(g, name);
        Box(g, new Vector3(7.9f, 0.9f, 0.8f), Vector3.zero, "Train");
        var front = Child("TrainFront", g.transform);
        front.transform.localPosition = new Vector3(-3.8f, 0f, 0f);
        Box(front, new Vector3(0.4f, 0.9f, 0.8f), Vector3.zero, "TrainFront");
        train.audio = g.AddComponent<AudioSource>();
        train.audio.clip = Art.Sound("train", 3f);
        if (train is ThemeParkTrainBehaviour park)
            for (int i = 0; i < 2; i++)
            {
                // The cars ride a small hill across the lane.
                var car = Child("Car" + i, g.transform).AddComponent<TrainWagonBehaviour>();
                car.transform.localPosition = new Vector3(2f * i + 1f, 0f, 0f);
                car.heightCurve = Curve(-6f, 1f, 4.5f, 2f, 15f, 1f);
                car.eulerZCurve = Curve(-6f, 0f, 0f, 10f, 4.5f, 0f, 9f, -10f, 15f, 0f);
                park.wagons.Add(car);
            }
    }

    static void Herd<T>(string name, StampedeType type) where T : StampedeBehaviour
    {
        var g = Pool(name);
        var herd = Element<T>(g);
        herd.stampedeType = type;
        herd.size = 3;
        herd.audio = g.AddComponent<AudioSource>();
        herd.audio.clip = Art.Sound(name, 2f);
        // The herd reaches the rows on either side of its own.
        Box(g, new Vector3(2.9f, 1.2f, 2.9f), Vector3.zero, "dinosaur");
        var dust = (Particles("Dust1", g.transform, true), Particles("Dust2", g.transform, true));
        if (herd is DinosaurBehaviour dino) (dino.ps1, dino.ps2) = dust;
        if (herd is CrowdedStampedeBehaviour crowd) (crowd.ps1, crowd.ps2) = dust;
    }

    // A creeper: the walking model (first child, with its clips), a head that looks at the player,
    // and a two-material mesh whose second material flashes before it explodes.
    static void Creeper()
    {
        var g = Pool("creeper");
        var model = Child("Model", g.transform);
        Art.Animation(model, ("Idle", 1f), ("Andar", 0.4f));
        var mesh = model.AddComponent<SkinnedMeshRenderer>();
        mesh.sharedMaterials = new[] { Art.Material("creeper"), Art.Material("creeperFlash") };
        var creeper = g.AddComponent<CreeperBehaviour>();
        creeper.mesh = mesh;
        creeper.creeperHeadController = Child("Head", g.transform).AddComponent<LookAtCharacter>();
        creeper.jumpCurve = Curve(0f, 0f, 0.5f, 0.5f, 1f, 0f);
        creeper.creeperWhiteMaterial = Art.Material("creeperWhite");
        creeper.startAlpha = new Color(1f, 1f, 1f, 0f);
        creeper.finishAlpha = new Color(1f, 1f, 1f, 0.8f);
        g.AddComponent<CreeperTerrain>().curMesh = mesh;
        Box(g, new Vector3(0.7f, 0.8f, 0.7f), Vector3.zero);
    }
}
