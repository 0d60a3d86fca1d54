using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Kind = MarketController.SkinPowerType;

// The skins: the market items read from the server's data file (so ids, worlds and prices agree), each
// with a character prefab holding CharacterInformation, its power component and what that power reads.
public static partial class Assets
{
    const string Shoot = "shoot_hadouken", SmartShoot = "skinSmartShoot";
    public static GameObject CardPrefab, WorldPrefab;
    public static List<EditableSkinData> EditableSkins;
    public static Texture SkinTexture;

    // The power components by kind, each with the clips it plays besides "idle" and "andar"
    // (class names without "Component").
    const string Powers = @"
Explosion: Abu atackEdited | BreakAroundPower atackEdited | Rudolf atackEdited | Cthulhu attack | GreenFighter attack | Pika attack | IronPunch attack | Olap attack | Pepper | Pumpkin attack_pumpkin | Link atackEdited | MIchonne attack | Grog attack | MonstruoGalletas attack | Papyru attack | Banner attack_start attack attack_finish | Dev | Rubius attack | Sansy attack
Liberacion: Bald attack | FastShoot attack | Freezer attack | GokuHabilitie kameAnim | Harry attack | Krili attack | Picco attack | Rick shootRick | SZero attack | Scorp attack | Straw attack | Ichi attack
Disparo: shoot | ChickenShoot | DerpCookieShoot | HadoukenScript attack | PigShoot atacar | Naruto attack | BastionShoot disparar | MultiShoot
Diamantes: Santa attack | Heisenberg
Saltar: AB attack_start attack_finish | BMO attack | Chocobo especial | Cococat saltar | Pato saltar | PrinceOfP especial_Prince andar_Prince | SimpleJump saltar | TeenWolf attack | Tiger start_Attack idle_Attack end_Attack | PiggieKing attack | IceSister startPower DoPower | Shinigami
Teletransporte: Elika especial_Elika_Start especial_Elika_End andar_Elika | Zelda attack | Stark teletransporte | Fnaf | Homy attack_start attack_end | Kakashi | Cooper start_attack end_attack | CreeperSkin | Paladin especial
Placaje: Blender power andarPower idlePower | Eren attack | Flash | LostGuy attack | Miley powerStart powerExecution powerEnd | Placaje | Prince StartPower WalkPower | Flowery attack | Youtuber sentado | Bar start_Attack idle_Attack end_Attack | Batman fly_start fly_idle fly_end
Volar: Fly flyAnimation flyIdle | Pech startFly idleFly finishFly | Petry startFly fly endFly | Professor start_fly fly end_fly | Drogo startFly flyIdle endFly | Maui
Invisible: Invisible | Illuminati
Romper: Break | Beast | Bob | Mario | Shrek attack_start attack_idle attack_end | Fris
Nada: Hulk";

    static readonly Dictionary<string, (Kind kind, string[] clips)> powers = Powers.Split('\n', StringSplitOptions.RemoveEmptyEntries)
        .SelectMany(l => l.Split(':')[1].Split('|').Select(p => (kind: Enum.Parse<Kind>(l.Split(':')[0]), words: p.Split(' ', StringSplitOptions.RemoveEmptyEntries))))
        .ToDictionary(p => p.words[0], p => (p.kind, p.words.Skip(1).ToArray()));

    static void BuildSkins()
    {
        SkinTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = "skin" };
        // The pools only the powers spawn: their projectiles, Heisenberg's car and their effects.
        Pool(Shoot, typeof(ShootScript));
        Pool(SmartShoot, typeof(IntelligentShoot));
        Pool("Heisenberg_Car", typeof(HeisenbergCarBehaviour), false);
        foreach (var effect in new[] { "kameParticles", "bald_attack", "harryAttackEffect", "mauiEffect", "pepperEffect", "effect_trunk" })
            Effect(effect);
        // Naruto's rasengan is only placed and faced (NarutoComponent.Shoot): its clip carries the ball,
        // which holds the hit box, 6 ahead along its forward.
        var rasengan = Effect("shoot_rasengan");
        Hitter(Child(rasengan, "Ball"), "shoot", true);
        rasengan.GetComponent<Animation>().clip.SetCurve("Ball", typeof(Transform), "localPosition.z", Curve(0f, 0f, 1.5f, 6f));
        var holder = ScriptableObject.CreateInstance<MarketContentHolder>();
        foreach (JsonObject s in JsonNode.Parse(File.ReadAllText(GameServer.Server.DataFile))["skins"].AsArray())
        {
            string power = (string)s["power"], key = power.EndsWith("Component") ? power[..^9] : power;
            if (!powers.TryGetValue(key, out var p)) throw new InvalidDataException("no power table entry for " + power);
            // An edited skin is made on a base model of the editor (its mesh), with one of the editor's powers.
            bool edited = (string)s["type"] == "edited";
            // Charged in 5 s: a player who stands still after the first hop is caught by the camera in about 7.
            holder.items.Add(new MarketItemInfo(Enum.Parse<WorldType>((string)s["world"]))
            {
                id = (int)s["id"], orderID = (int)s["id"], name = (string)s["name"], meshType = (int?)s["mesh"] ?? 0,
                type = edited ? MarketController.skinType.edited : MarketController.skinType.normal,
                skinLevel = Enum.Parse<MarketController.SkinLevel>((string)s["level"]), cost = (int)s["price"],
                neededTrophies = (int?)s["trophies"] ?? 0, metersChallengue = (int?)s["meters"] ?? 180, iapString = (string)s["product"] ?? "",
                powerType = p.kind, chargeTime = 5, powerDuration = 5, walkMinDistance = 6, powerAmount = 5,
                uiHeight = new Vector3(0, 1, 0), texture = SkinTexture, characterPrefab = edited ? null : Character(power, p.clips),
            });
        }
        Resources.Register("MarketContentHolder", holder);
        EditableSkins = Enumerable.Range(0, 2).Select(i => new EditableSkinData { id = i, skinPrefab = EditableCharacter("editable" + i) }).ToList();
        CardPrefab = Card();
        WorldPrefab = WorldTab();
    }

    // A pooled projectile of the shooting powers (their shootNamePrefab), unless the world's pools hold one.
    static GameObject Pool(string name, Type script, bool hits = true)
    {
        if (Resources.Load(name) is GameObject known) return known;
        var g = Art.Prefab(name);
        if (hits) Hitter(g, "shoot", true);
        g.AddComponent<MeshRenderer>();
        g.AddComponent<PoolItem>();
        g.AddComponent(script);
        Resources.Register(name, g);
        return g;
    }

    // A power's one-shot effect: particles that go back to the pool when the clip ends.
    static GameObject Effect(string name)
    {
        var g = Resources.Load(name) as GameObject ?? Pool(name, typeof(AutoPoolByAnimation), false);
        if (g.GetComponent<ParticleSystem>() != null) return g;
        Art.Animation(g, ("play", 1.5f));
        g.AddComponent<ParticleSystem>();
        g.AddComponent<ParticleSystemRenderer>().sharedMaterial = Art.Material(name);
        return g;
    }

    // The model root the game instantiates: child 0 is the mesh, the Animation holds the clips the
    // power plays, CharacterInformation the jump; the power's own objects follow.
    static GameObject Character(string power, string[] clips)
    {
        var root = Model(power, clips);
        var comp = (ControlledHabilitie)root.AddComponent(typeof(ControlledHabilitie).Assembly.GetType(power));
        Fill(comp, root);
        Tweak(power, comp, root);
        return Paint(root);
    }

    // Every mesh of the model starts with a blank material of its own, as an imported model does.
    static GameObject Paint(GameObject root)
    {
        foreach (var r in root.GetComponentsInChildren<Renderer>(true).Where(r => r.sharedMaterial == null))
            r.sharedMaterial = Art.Material(r.name);
        return root;
    }

    static GameObject Model(string name, IEnumerable<string> clips)
    {
        var root = Art.Prefab(name);
        Child(root, "model").AddComponent<SkinnedMeshRenderer>();
        Art.Animation(root, new[] { "idle", "andar" }.Concat(clips).Distinct().Select(c => (c, ClipLength(c))).ToArray());
        root.AddComponent<CharacterInformation>().jumpCurve = Arc();
        return root;
    }

    // Long enough for every power's timing (the shortest minimum is 1.2 s, TeenWolf's attack); Cooper's
    // dig ends before his camera focus (1.25 s) moves the rows, his own block among them, away.
    static float ClipLength(string clip) => clip switch { "idle" => 1f, "andar" => 0.5f, "disparar" => 2.5f, "start_attack" => 1.2f, _ => 2f };

    static AnimationCurve Arc() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.6f), new Keyframe(1, 0));

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        g.SetActive(active);
        return g;
    }

    // Sets what the editor would for every object field of the power that is still empty: a child of the
    // model holding the field's component (GameObjects start hidden: the powers show them), a separate
    // prefab for the objects it instantiates, blank materials, shaders, textures, sounds and clips; a
    // layer mask is the blocks' layer (the tap-to-target powers cast their ray on blocks).
    static void Fill(ControlledHabilitie comp, GameObject root)
    {
        for (var t = comp.GetType(); t != typeof(ControlledHabilitie); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType, e = ft.IsGenericType ? ft.GetGenericArguments()[0] : null;
                var v = f.GetValue(comp);
                bool spawned = f.Name.Contains("Prefab") || f.Name == "papyruAttack";
                if (v is AnimationCurve curve && curve.keys.Length == 0) f.SetValue(comp, Arc());
                else if (ft == typeof(LayerMask)) f.SetValue(comp, (LayerMask)(1 << WorldPools.BlockLayer));
                else if (v is System.Collections.IList list && e != null && typeof(Component).IsAssignableFrom(e) && list.Count == 0)
                    list.Add(Child(root, f.Name).AddComponent(e));
                else if (v == null || v is Array { Length: 0 })
                    f.SetValue(comp,
                        ft == typeof(GameObject) ? (spawned ? Art.Prefab(root.name + "." + f.Name) : Part(root, f.Name, false))
                        : ft == typeof(GameObject[]) ? new[] { spawned ? Art.Prefab(root.name + "." + f.Name) : Part(root, f.Name, !f.Name.StartsWith("beast")) }
                        : ft == typeof(Transform) ? Child(root, f.Name).transform
                        : typeof(Component).IsAssignableFrom(ft) ? Child(root, f.Name).AddComponent(Concrete(ft))
                        : ft == typeof(Material) ? Art.Material(f.Name)
                        : ft == typeof(Shader) ? Shader.Find(f.Name)
                        : ft == typeof(Texture) ? new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = f.Name }
                        : ft == typeof(AudioClip) ? Art.Sound(f.Name)
                        : ft == typeof(AnimationClip) ? Art.Clip(f.Name, 1f)
                        : v);
            }
    }

    static Type Concrete(Type t) => t == typeof(Collider) ? typeof(BoxCollider) : t == typeof(Renderer) ? typeof(MeshRenderer) : t;

    // A GameObject field: particles for effects, a mesh otherwise.
    static GameObject Part(GameObject root, string name, bool active)
    {
        var g = Child(root, name, active);
        if (name.Contains("ffect") || name.Contains("article")) g.AddComponent<ParticleSystem>();
        else g.AddComponent<SkinnedMeshRenderer>();
        return g;
    }

    static void Set(Component c, string field, object value) => c.GetType().GetField(field)?.SetValue(c, value);

    static BoxCollider Hitter(GameObject g, string tag, bool enabled)
    {
        g.tag = tag;
        var box = g.GetComponent<BoxCollider>() ?? g.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.enabled = enabled;
        return box;
    }

    // What each power needs beyond the plain fill: projectile pools, hit colliders and their tags,
    // nested animations, and Inspector numbers whose code default would do nothing.
    static void Tweak(string power, ControlledHabilitie c, GameObject root)
    {
        Set(c, "shootNamePrefab", power is "BastionShootComponent" or "MultiShootComponent" ? SmartShoot : Shoot);
        Set(c, "shootSoundName", "laser_shot");
        Set(c, "shootScale", 1f);
        switch (c)
        {
            case FastShootComponent f: f.attackDistance = 6; break;
            case ScorpComponent s: s.attackDistance = 6; break;
            case FnafComponent f: f.effectName = "miniExplosion"; break;
            // Grog's stone strikes the block ahead.
            case GrogComponent:
                var stone = Child(root, "piedra");
                stone.transform.localPosition = Vector3.forward;
                Hitter(stone, "espada", false);
                break;
            case LinkComponent l: Hitter(l.swordCollider.gameObject, "espada", false); break;
            case ShrekComponent s: Hitter(s.maza.gameObject, "espada", false); break;
            case GokuHabilitie g: Hitter(g.kameObject, "kameha", true); break;
            case MonstruoGalletasComponent m:
                // Where its blast strikes: 2 ahead, 2.5 around (MonstruoGalletasComponent.CommonRoutine).
                m.colisionObj.transform.localPosition = Vector3.forward * 2f;
                Hitter(m.colisionObj, "espada", true).size = new Vector3(5f, 1f, 5f);
                root.GetComponent<CharacterInformation>().effect = Part(root, "effect", false);
                break;
            case PapyruComponent p: Hitter(p.papyruAttack, "espada", true); break;
            case SantaComponent s: s.presentPrefab.AddComponent<PresentScript>(); break;
            case RubiusComponent r: r.catsPrefabs[0].AddComponent<MeshRenderer>(); break;
            case SansyComponent s: s.skullPrefabs[0].AddComponent<MeshRenderer>(); break;
            case BlenderComponent b:
                b.imanTarget.gameObject.AddComponent<MeshRenderer>();
                Child(b.imanTarget.gameObject, "particles").AddComponent<ParticleSystem>();
                break;
            case PiggieKingComponent p:
                Art.Animation(p.tntObject, ("tnt", 1f));
                Child(p.tntObject, "tnt").AddComponent<MeshRenderer>();
                break;
            case BobComponent b: b.protectorAura.AddComponent<MeshRenderer>(); break;
            case FrisComponent f: Art.Animation(f.chara, ("idle", 1f), ("andar", 0.5f)); break;
            case DrogoComponent d: Art.Animation(d.drogoAnim.gameObject, ("idle", 1f), ("startFly", 2f), ("endFly", 2f)); break;
        }
    }

    // A base model of the skin editor: the four powers an edited skin can have, chosen by
    // EditedSkinPowersController.
    static GameObject EditableCharacter(string name)
    {
        var root = Model(name, new[] { "flyAnimation", "flyIdle" });
        var e = root.AddComponent<EditedSkinPowersController>();
        e.invisible = root.AddComponent<InvisibleComponent>();
        e.shoot = root.AddComponent<shootComponent>();
        e.fly = root.AddComponent<FlyComponent>();
        e.destroy = root.AddComponent<BreakComponent>();
        foreach (ControlledHabilitie c in new ControlledHabilitie[] { e.invisible, e.shoot, e.fly, e.destroy })
        {
            Fill(c, root);
            Tweak(c.GetType().Name, c, root);
        }
        return Paint(root);
    }
}
