/*
 * Builds in code the scene that CanvasUI and the units expect, and wires each object into the
 * public fields that the game reads. The constructor must finish before any frame runs, since it
 * fills those fields. Buttons come from reflection over CanvasUI's Button fields and are placed on
 * a panel by their name. Four fields, one per level pair, each add a gate, camera, camera end
 * marker, spawn list and two level nodes to lists that are indexed by pair or by level. Small
 * helpers create named nodes, colliders, bodies and clips, and Unit turns a node into an inactive
 * soldier template.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's Unity scene holds: the canvas with CanvasUI and its panels, the
/// camera pad, the ads script, one field for each level pair (side by side along x, see FieldX),
/// the eight level objects, the level powers and the unit prefabs as inactive templates. Art is
/// absent: sounds are named clips with a length, and the 11 soldier clips are named by kind.
/// </summary>
public class Scene
{
    public readonly CanvasUI canvasUI;
    public readonly Joystick joystick;

    /// <summary>
    /// Order matters: EnemyWarrior's Start picks clips by index, in the order they were added. For
    /// melee, index 3 is "run", 6-7 are the attacks and 9-10 are the deaths, so reordering changes
    /// what plays.
    /// </summary>
    static readonly string[] MeleeClips = { "idle", "idle2", "walk", "run", "block", "taunt", "attack", "attack2", "hit", "die", "die2" };
    /// <summary>
    /// For archers, index 2 is "run", 5 is "shoot" and 7-8 are "die" and "die2", as EnemyWarrior
    /// reads them.
    /// </summary>
    static readonly string[] ArcherClips = { "idle", "idle2", "run", "walk", "aim", "shoot", "reload", "die", "die2", "hit", "cheer" };
    /// <summary>
    /// These buttons start inactive; every other Button field starts active.
    /// </summary>
    static readonly string[] HiddenButtons = { "btContinue", "btBomberman", "btMonsterDefense", "btVideo", "btHorn", "btFire", "btWaterFall", "btArcher" };
    /// <summary>
    /// These go on pnlLevel together with every field named btLevel….
    /// </summary>
    static readonly string[] MenuButtons = { "btContinue", "btBomberman", "btMonsterDefense" };

    /// <summary>
    /// The x of the centre line of the field of a level pair (0 for levels 1-2, up to 3 for 7-8).
    /// Each field runs from x - 40 to x + 40: its floor from z 0 to 70, the no-archer floor from 70
    /// to 100, the gate just below z 0, a tower at x + 30, z 10, and enemy spawn points at z 95.
    /// </summary>
    public static float FieldX(int pair) => pair * 200;

    public Scene(string saveFolder)
    {
        Engine.Reset();
        Directory.CreateDirectory(saveFolder);
        // CreateDirectory does nothing if the folder exists, and it makes sure the save path is
        // there before the game writes to it.
        Application.persistentDataPath = saveFolder;

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        CanvasUI ui = canvasUI = canvas.AddComponent<CanvasUI>();
        ui.audioSourceGame = canvas.AddComponent<AudioSource>();
        ui.pnlLevel = Node("pnlLevel", canvas.transform);
        ui.pnlGame = Node("pnlGame", canvas.transform);
        // Starts inactive, so btYes and btNo, its children, are not shown until the panel is
        // turned on.
        ui.pnlMessage = Node("pnlMessage", canvas.transform, default, false);
        ui.pnlGame.AddComponent<AudioSource>();
        // A Button field added to CanvasUI gets an object here with no other change. btLevel… and
        // MenuButtons go to pnlLevel, btYes and btNo go to pnlMessage, and all others go to
        // pnlGame.
        foreach (FieldInfo field in typeof(CanvasUI).GetFields().Where(f => f.FieldType == typeof(Button)))
        {
            GameObject panel = field.Name.StartsWith("btLevel") || MenuButtons.Contains(field.Name) ? ui.pnlLevel
                : field.Name == "btYes" || field.Name == "btNo" ? ui.pnlMessage : ui.pnlGame;
            // The new Button is written back into its field, which is how Program's click command
            // finds it by name.
            field.SetValue(ui, Node(field.Name, panel.transform, default, !HiddenButtons.Contains(field.Name)).AddComponent<Button>());
        }
        ui.btArrowPanel = Node("btArrowPanel", ui.pnlGame.transform);
        ui.btHeavyPanel = Node("btHeavyPanel", ui.pnlGame.transform);
        ui.btCavalryPanel = Node("btCavalryPanel", ui.pnlGame.transform);
        foreach (GameObject panel in new[] { ui.btArrowPanel, ui.btHeavyPanel, ui.btCavalryPanel })
        {
            // These images are fully transparent, with alpha 0.
            panel.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        }
        ui.txtGold = Node("txtGold", ui.pnlGame.transform).AddComponent<Text>();
        ui.lblResult = Node("lblResult", ui.pnlGame.transform).AddComponent<Text>();
        ui.lblMessage = Node("lblMessage", ui.pnlMessage.transform).AddComponent<Text>();
        ui.lblMessage.text = "Quit the game?";
        ui.simpleHealthBar = Node("CastleBar", ui.pnlGame.transform).AddComponent<SimpleHealthBar>();
        ui.progressRadialBehaviour = Node("EnemyRadial", ui.pnlGame.transform).AddComponent<ProgressBar.ProgressRadialBehaviour>();
        // Index i holds level i + 1. Locks start shown and OK marks start hidden.
        ui.listLockImage = Enumerable.Range(1, 8).Select(i => Node("Lock" + i, ui.pnlLevel.transform).AddComponent<Image>()).ToList();
        ui.listOKImage = Enumerable.Range(1, 8).Select(i => Node("OK" + i, ui.pnlLevel.transform, default, false).AddComponent<Image>()).ToList();

        // The camera pad: 200 x 200 at the screen point (100, 100), its handle image inside.
        GameObject pad = new GameObject("CameraPad", typeof(RectTransform));
        pad.transform.parent = ui.pnlGame.transform;
        pad.transform.localPosition = new Vector3(100, 100, 0);
        ((RectTransform)pad.transform).rect = new Rect(0, 0, 200, 200);
        // Program's drag measures offsets from this pad's transform position.
        joystick = pad.AddComponent<Joystick>();
        joystick.canvasUI = ui;
        joystick.imgMove = Node("imgMove", pad.transform).AddComponent<Image>();

        // Has no parent and is kept by no field. GoogleMobileAdsScript stores its static instance
        // in Start, so it is only set once a frame has run.
        Node("GoogleMobileAds", null).AddComponent<GoogleMobileAdsScript>();

        ui.clips = new List<AudioClip> { Clip("music1", 120), Clip("music2", 120), Clip("music3", 120) };
        ui.clipHorn = Clip("horn", 3);
        ui.clipBattle = Clip("battle", 120);
        ui.clipIncorrect = Clip("incorrect", 0.3f);
        ui.firstCamera = Node("FirstCamera", null, new Vector3(0, 50, -50)).AddComponent<Camera>();
        ui.light1 = Node("light1", null).AddComponent<Light>();
        // Only light1 starts on.
        ui.light2 = Node("light2", null, default, false).AddComponent<Light>();
        ui.light3 = Node("light3", null, default, false).AddComponent<Light>();

        ui.levels = new List<GameObject>();
        ui.gates = new List<Gate>();
        ui.cameras = new List<Camera>();
        ui.listCapsuleCameraEndZ = new List<CapsuleCollider>();
        var spawns = new List<List<CapsuleCollider>>();
        var fields = new List<Transform>();
        // Where each pair's camera starts and what it looks at. Levels 3-4 look along +x, so that
        // the pad's move along the camera's right axis runs along z.
        Vector3[] cameraAt = { new Vector3(0, 40, -30), new Vector3(-70, 40, 0), new Vector3(0, 30, -40), new Vector3(0, 30, -40) };
        Vector3[] lookAt = { new Vector3(0, 0, 40), new Vector3(0, 0, 0), new Vector3(0, 0, 40), new Vector3(0, 0, 40) };
        // Levels are added two per pair, so levels[i] is level i + 1 in pair i / 2. For example,
        // level 5 is index 4, in pair 2, under Field3 at x 400.
        for (int pair = 0; pair < 4; pair++)
        {
            Transform field = Node("Field" + (pair + 1), null, new Vector3(FieldX(pair), 0, 0)).transform;
            fields.Add(field);
            GameObject floor = Node("Floor", field);
            floor.AddComponent<PlaneFloor>();
            floor.AddComponent<TerrainT>();
            // Centre y -0.5 and height 1 put the top at y 0. Centre z 35 and depth 70 span z 0 to
            // 70.
            Box(floor, new Vector3(0, -0.5f, 35), new Vector3(80, 1, 70));
            GameObject noArcherFloor = Node("NoArcherFloor", field);
            noArcherFloor.AddComponent<PlaneFloor>().noArcher = true;
            noArcherFloor.AddComponent<TerrainT>();
            // Centre z 85 and depth 30 span z 70 to 100, right after the main floor.
            Box(noArcherFloor, new Vector3(0, -0.5f, 85), new Vector3(80, 1, 30));
            GameObject gate = Node("Gate", field, new Vector3(0, 0, -2));
            ui.gates.Add(gate.AddComponent<Gate>());
            // Local z -2 plus a depth of 4 spans z -4 to 0, just in front of the floor.
            Box(gate, new Vector3(0, 2.5f, 0), new Vector3(80, 5, 4));
            GameObject tower = Node("ArcherTower", field, new Vector3(30, 0, 10));
            tower.AddComponent<ArcherTower>();
            Box(tower, new Vector3(0, 4, 0), new Vector3(4, 8, 4));
            // Three spawn points per pair, at x -20, 0 and 20 from the field's centre.
            spawns.Add(new[] { -20, 0, 20 }.Select(x => Node("EnemySpawn", field, new Vector3(x, 0, 95)).AddComponent<CapsuleCollider>()).ToList());
            ui.listCapsuleCameraEndZ.Add(Node("CameraEndZ", field, new Vector3(0, 0, 60)).AddComponent<CapsuleCollider>());
            Camera camera = Node("Camera" + (pair + 1), field, cameraAt[pair]).AddComponent<Camera>();
            // lookAt is relative to the field. For example, pair 1's camera at world (130, 40, 0)
            // looks at (200, 0, 0), along +x.
            camera.transform.LookAt(field.position + lookAt[pair]);
            ui.cameras.Add(camera);
            ui.levels.Add(Node("Level" + (pair * 2 + 1), field));
            ui.levels.Add(Node("Level" + (pair * 2 + 2), field));
        }
        // There is one list per pair, so both levels of a pair share the same spawn points.
        ui.listCapsuleEnemy1 = spawns[0];
        ui.listCapsuleEnemy2 = spawns[1];
        ui.listCapsuleEnemy3 = spawns[2];
        ui.listCapsuleEnemy4 = spawns[3];

        // Level 2: the archers' points by the castle and the tent that sounds the horn.
        ui.tent = Node("Tent", fields[0], new Vector3(0, 0, -8));
        ui.tent.AddComponent<AudioSource>();
        ui.frendlyCapsuleCastleArcher = Node("FrendlyCapsuleCastleArcher", fields[0]);
        Points(ui.frendlyCapsuleCastleArcher, -10, 0, 10);
        // Level 3's plane and level 4's fire, which burns the enemy half of the field.
        ui.plane = Node("Plane", fields[1], default, false);
        ui.fires = Node("Fires", fields[1], default, false);
        FireTrap fire = ui.fires.AddComponent<FireTrap>();
        fire.canvasUI = ui;
        fire.damage = 1;
        // These bounds are world coordinates. Field 1 sits at x 200, so the fire spans x 160 to
        // 240 and z 30 to 100, from mid-floor to the far end.
        fire.xl = FieldX(1) - 40;
        fire.xr = FieldX(1) + 40;
        fire.zt = 30;
        fire.zb = 100;
        // Level 6: the mage's point and the cavalry's.
        ui.frendlyCapsuleCastle = Node("FrendlyCapsuleCastle", fields[2]);
        Points(ui.frendlyCapsuleCastle, -20, -10, 10, 20);
        // A child of FrendlyCapsuleCastle at the field origin, so it sits at world (400, 0, 5).
        ui.mageCapsuleCastle = Node("MageCapsuleCastle", ui.frendlyCapsuleCastle.transform, new Vector3(0, 0, 5)).AddComponent<CapsuleCollider>();
        // Levels 7-8: the waterfall, its rocks, the tent the mounted mage rides to, the water.
        ui.level7ForGame = Node("Level7ForGame", fields[3]);
        ui.level8ForGame = Node("Level8ForGame", fields[3]);
        ui.waterFallLevel8 = Node("WaterFall", fields[3], new Vector3(0, 10, 40), false);
        ui.tentLevel8 = Node("TentLevel8", fields[3], new Vector3(30, 0, 30), false);
        ui.roksLevel8 = new[] { -10, 0, 10 }.Select(x => Node("Rock", fields[3], new Vector3(x, 12, 42), false)).ToList();
        // Kinematic, so physics does not move the rocks until that flag is cleared.
        ui.roksLevel8.ForEach(rock => rock.AddComponent<Rigidbody>().isKinematic = true);
        ui.waterDynamicLevel8 = Node("WaterDynamic", fields[3], new Vector3(0, 0, 20), false);
        ui.waterDynamicLevel8.AddComponent<WaterTrap>().canvasUI = ui;

        GameObject mounted = Node("MountedMage", fields[3], new Vector3(30, 0, 20), false);
        Body(mounted, new[] { "idle", "walk", "run", "attack" });
        MageWarrior mage = mounted.AddComponent<MageWarrior>();
        mage.canvasUI = ui;
        mage.tent = ui.tentLevel8;
        mage.camera = Node("MageCamera", mounted.transform, new Vector3(0, 10, -10)).AddComponent<Camera>();
        // The field is non-public, so reflection with Instance and NonPublic is needed. If it is
        // renamed, GetField returns null and SetValue throws.
        typeof(CanvasUI).GetField("mountedMageWarrior", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, mage);

        AudioClip sword = Clip("sword", 0.5f), bow = Clip("bow", 0.5f), death = Clip("death", 1);
        // The order is heavy, archer, cavalry. greenArcher and greenCalavary below take indices 1
        // and 2.
        ui.listFirstWarrior = new List<Warrior>
        {
            Unit<Warrior>("GreenHeavy", EWarriorType.Human, EWarriorFightType.Warrior, 20, 5, sword, death),
            Unit<Warrior>("GreenArcher", EWarriorType.Human, EWarriorFightType.Archer, 10, 5, bow, death),
            Unit<Warrior>("GreenCavalry", EWarriorType.Human, EWarriorFightType.Warrior, 25, 8, sword, death),
        };
        ui.greenArcher = ui.listFirstWarrior[1];
        ui.greenCalavary = ui.listFirstWarrior[2];
        ui.greenCalavaryMage = Unit<Warrior>("GreenCavalryMage", EWarriorType.Human, EWarriorFightType.Warrior, 40, 8, sword, death);
        // The mage's own camera sits behind and above it, at the level camera's height.
        ui.greenCalavaryMage.mageCamera = Node("MageCamera", ui.greenCalavaryMage.transform, new Vector3(0, 30, -5), false).AddComponent<Camera>();
        ui.greenCalavaryMage.audioSourceMage = Node("MageAudio", ui.greenCalavaryMage.transform).AddComponent<AudioSource>();
        // Same stats as the player list, so the two sides are evenly matched unit for unit.
        ui.listFirstEnemyWarrior = new List<EnemyWarrior>
        {
            Unit<EnemyWarrior>("OrcHeavy", EWarriorType.Orc, EWarriorFightType.Warrior, 20, 5, sword, death),
            Unit<EnemyWarrior>("OrcArcher", EWarriorType.Orc, EWarriorFightType.Archer, 10, 5, bow, death),
            Unit<EnemyWarrior>("OrcCavalry", EWarriorType.Orc, EWarriorFightType.Warrior, 25, 8, sword, death),
        };
    }

    /// <summary>A soldier prefab: an inactive template; an archer carries its arrow, inactive too.</summary>
    T Unit<T>(string name, EWarriorType side, EWarriorFightType fightType, float hit, float speed, AudioClip fightClip, AudioClip deadClip) where T : BaseWarrior
    {
        // Has no parent and starts inactive, so the template itself takes no part in play.
        GameObject body = Node(name, null, default, false);
        Body(body, fightType == EWarriorFightType.Archer ? ArcherClips : MeleeClips);
        T unit = body.AddComponent<T>();
        unit.canvasUI = canvasUI;
        unit.warriorType = side;
        unit.warriorFightType = fightType;
        unit.hit = hit;
        unit.speed = speed;
        unit.fightClip = fightClip;
        unit.deadClip = deadClip;
        if (fightType == EWarriorFightType.Archer)
        {
            // A child of the archer at height 1.5 that starts inactive. EnemyWarrior copies it at
            // this position, activates the copy and sets its Rigidbody's velocity.
            GameObject arrow = Node("Arrow", body.transform, new Vector3(0, 1.5f, 0), false);
            unit.bow = arrow.AddComponent<Bow>();
            arrow.AddComponent<Rigidbody>();
            Box(arrow, Vector3.zero, new Vector3(0.1f, 0.1f, 0.1f));
        }
        return unit;
    }

    static void Body(GameObject body, string[] clips)
    {
        CharacterController controller = body.AddComponent<CharacterController>();
        // Centre y 1 and height 2 span y 0 to 2 above the object's origin.
        controller.center = new Vector3(0, 1, 0);
        controller.radius = 0.5f;
        controller.height = 2;
        Animation animation = body.AddComponent<Animation>();
        foreach (string clip in clips)
        {
            // Every clip lasts 1 s, so an archer's release point at 0.6 s falls inside its shoot
            // clip.
            animation.AddClip(clip, 1);
        }
        // The unit's Start finds this AudioSource with GetComponent.
        body.AddComponent<AudioSource>();
    }

    static void Points(GameObject parent, params float[] xs)
    {
        foreach (float x in xs)
        {
            // Each point sits at z 5 from its parent, at the given x.
            Node("Point", parent.transform, new Vector3(x, 0, 5)).AddComponent<CapsuleCollider>();
        }
    }

    static GameObject Node(string name, Transform parent, Vector3 localPosition = default, bool active = true)
    {
        GameObject node = new GameObject(name);
        // A null parent leaves the node at the root. SetActive comes after placing, so an inactive
        // node is already in position.
        node.transform.parent = parent;
        node.transform.localPosition = localPosition;
        node.SetActive(active);
        return node;
    }

    static void Box(GameObject node, Vector3 center, Vector3 size)
    {
        BoxCollider box = node.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
    }

    /// <summary>
    /// Only a name and a length are set; the name is what Screen prints as "sound: name".
    /// </summary>
    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };
}
