// MainScene as the host loads it: the scene file itself is not written, so this builds its objects
// in code with the game's scripts and inspector-like values. Clips and art are blank placeholders
// with names.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public static class MainScene {

    /// <summary>
    /// Layer numbers for the player and for sight blockers; the victims' masks shift 1 by them,
    /// giving 256 and 512.
    /// </summary>
    public const int PlayerLayer = 8, ObstacleLayer = 9;

    /// <summary>
    /// parent is set before position, and the Transform.parent setter keeps the world pose, so
    /// position is always in world coordinates; SetActive comes last, and an inactive object stays
    /// in Engine.Objects but GameObject.Find skips it.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged", bool active = true) {
        var go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.position = position;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// enabled is set through Collider.enabled, so false also drops any contacts the collider
    /// holds.
    /// </summary>
    static T Collider<T>(GameObject go, float radius, bool isTrigger = false, bool enabled = true) where T : Collider, new() {
        var c = go.AddComponent<T>();
        c.radius = radius;
        c.isTrigger = isTrigger;
        c.enabled = enabled;
        return c;
    }

    static AudioClip[] Clips(params string[] names) => names.Select(n => new AudioClip(n)).ToArray();

    /// <summary>
    /// Each point is its own object named by its index, and the names repeat across calls, so
    /// Game.Named("Waypoint0") returns the titan's first point, the earliest one made.
    /// </summary>
    static GameObject[] Points(params Vector3[] positions) => positions.Select((p, i) => Make("Waypoint" + i, p)).ToArray();

    /// <summary>
    /// Health bars are made inactive under the given parent.
    /// </summary>
    static UIProgressBar Bar(string name, Transform parent) => Make(name, Vector3.zero, parent, active: false).AddComponent<UIProgressBar>();

    public static void Build() {
        var ui = Make("UI Root", Vector3.zero).transform;
        ui.gameObject.AddComponent<UIRoot>().minimumHeight = 720;
        Make("joystickBG", Vector3.zero, ui).AddComponent<UITexture>();
        Make("joystickImage", Vector3.zero, ui).AddComponent<UITexture>();
        // "Joystick" and "TouchCamera" are the names Game.Command looks up for its touch commands.
        var joystick = Make("Joystick", Vector3.zero, ui).AddComponent<Joystick>();
        var touchCamera = Make("TouchCamera", Vector3.zero, ui);
        touchCamera.AddComponent<TouchCamera>();
        var controls = Make("Controls", Vector3.zero, ui);
        var policeCalled = Make("PoliceCalled", Vector3.zero, ui, active: false);

        // FancyCamera finds the player by the name "Player" in its Start.
        var player = Make("Player", Vector3.zero, tag: "Player");
        player.layer = PlayerLayer;
        // On PlayerLayer with a capsule of radius 0.5, so each victim's targetMask of 256 selects
        // it.
        Collider<CapsuleCollider>(player, 0.5f);
        player.AddComponent<Rigidbody>();
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        Make("CameraAnchor", new Vector3(0, 2, 0), player.transform);
        var rig = Make("CameraRig", Vector3.zero);
        rig.AddComponent<FancyCamera>();
        // Pivot and camera are both placed at world (0, 3, -6), so the camera's local position
        // under the pivot is zero and it moves with the rig through the pivot.
        var pivot = Make("CameraPivot", new Vector3(0, 3, -6), rig.transform);
        // The MainCamera tag is what Camera.main searches for.
        var camera = Make("Main Camera", new Vector3(0, 3, -6), pivot.transform, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<TweenPosition>();
        var playerScript = player.AddComponent<PlayerScript>();
        playerScript.Fcamera = rig;
        playerScript.joystickScript = joystick;
        playerScript.Speed = 5;
        playerScript.rotationSpeed = 5;
        playerScript.hand = Make("Hand", new Vector3(0.5f, 1, 0.5f), player.transform);
        playerScript.audioList = Clips("Step1", "Step2", "Run1", "Run2", "Swing", "Kill", "Death");
        playerScript.killLabel = new[] { "Points", "EndLabel" }.Select(n => Make(n, Vector3.zero, ui).AddComponent<UILabel>()).ToArray();
        // controls is one object shared by the player's elements, the menu's pouseElements and
        // every victim's uiElements.
        playerScript.elements = new[] { Make("EndPanel", Vector3.zero, ui, active: false), controls };
        playerScript.healthBar = Bar("PlayerHealthBar", ui);

        var menu = Make("MainMenu", Vector3.zero).AddComponent<MainMenuScript>();
        menu.pouseButton = Make("PauseButton", Vector3.zero, ui, active: false);
        menu.mainMenu = Make("MainMenuPanel", Vector3.zero, ui);
        menu.touchCamera = touchCamera;
        menu.pouseElements = new[] { controls };
        menu.pouseButtons = new[] { Make("ResumeButton", Vector3.zero, ui, active: false), Make("RestartButton", Vector3.zero, ui, active: false) };
        menu.coomingSoon = Make("ComingSoon", Vector3.zero, ui, active: false);
        menu.objAds = Make("Chartboost", Vector3.zero);
        menu.objAds.AddComponent<ShowMyAds>();

        // The titan starts at z 60 on its first waypoint; the four points lie on a 10 by 10
        // square.
        var titan = Make("Titan", new Vector3(0, 0, 60), tag: "Titan");
        Collider<CapsuleCollider>(titan, 1.5f);
        titan.AddComponent<NavMeshAgent>();
        titan.AddComponent<Animator>();
        titan.AddComponent<AudioSource>();
        var titanScript = titan.AddComponent<TitanScript>();
        titanScript.waypoints = Points(new Vector3(0, 0, 60), new Vector3(10, 0, 60), new Vector3(10, 0, 70), new Vector3(0, 0, 70));
        titanScript.effects = new[] { "StompEffect", "HitEffect", "ReviveEffect" }.Select(n => Make(n, Vector3.zero, active: false)).ToArray();
        var effectPoint = Make("EffectPoint", new Vector3(0, 0, 59), titan.transform);
        // One EffectPoint serves all three effects.
        titanScript.pointToEffect = new[] { effectPoint, effectPoint, effectPoint };
        titanScript.collidersObject = new[] { Make("RightToes", new Vector3(0.5f, 0, 61), titan.transform), Make("RightHanditem_Null", new Vector3(1, 2, 61), titan.transform) };
        // The toe and hand spheres are triggers created disabled, so they take part in no trigger
        // contact until something enables them.
        foreach (var c in titanScript.collidersObject) Collider<SphereCollider>(c, 0.5f, true, false);
        titanScript.healthBar = Bar("TitanHealthBar", titan.transform);
        titanScript.audioList = Clips("Stomp");

        // Each victim's first waypoint is its start; this pair stand 2 apart facing each other, as
        // yaw 90 turns forward to +x for the one at x -10 and yaw -90 turns it to -x for the one
        // at x -8.
        Victim("Victim_Talking_1", new Vector3(-10, 0, 12), 90, player, policeCalled, controls, true, new Vector3(-10, 0, 12), new Vector3(-10, 0, 14));
        Victim("Victim_Talking_2", new Vector3(-8, 0, 12), -90, player, policeCalled, controls, true, new Vector3(-8, 0, 12), new Vector3(-8, 0, 14));
        Victim("Victim_Walker", new Vector3(10, 0, 10), 0, player, policeCalled, controls, false, new Vector3(10, 0, 10), new Vector3(10, 0, 20));
        // The only collider on ObstacleLayer, so the only object the victims' obstacleMask of 512
        // selects.
        Collider<SphereCollider>(Make("Wall", new Vector3(-4, 0, 12)), 1).gameObject.layer = ObstacleLayer;
        Collider<SphereCollider>(Make("Boundary", new Vector3(30, 0, 10), tag: "Boundary"), 2, true);

        // Two pickups, each a trigger sphere of radius 1 around a solid collider of 0.3, tagged
        // "PickUp", the tag WeaponScript.ActivateWeapon restores.
        foreach (var (name, position) in new[] { ("Katana", new Vector3(0, 0, 5)), ("Axe", new Vector3(5, 0, 0)) }) {
            var weapon = Make(name, position, tag: "PickUp");
            Collider<SphereCollider>(weapon, 1, true);
            Collider<BoxCollider>(weapon, 0.3f);
            weapon.AddComponent<Rigidbody>();
            weapon.AddComponent<WeaponScript>();
            // The visible model is a child at the same position whose material gets an _Outline
            // value of 0.01.
            Make(name + "Model", position, weapon.transform).AddComponent<Renderer>().material.SetFloat("_Outline", 0.01f);
        }

        var car = Make("Car", new Vector3(-50, 0, -50), tag: "Car");
        Collider<SphereCollider>(car, 1.5f, true);
        car.AddComponent<NavMeshAgent>().speed = 8;
        var vehicle = car.AddComponent<VehicleSripte>();
        // maxWaypoint 3 is the last index of these four points.
        vehicle.waypoints = Points(new Vector3(-50, 0, -50), new Vector3(-30, 0, -50), new Vector3(-30, 0, -30), new Vector3(-50, 0, -30));
        vehicle.maxWaypoint = 3;

        // A trigger of radius 5 with no tag or script of its own.
        Collider<SphereCollider>(Make("Water", new Vector3(40, 0, -40)), 5, true);

        var entrance = Make("SchoolEntrance", new Vector3(-11, 0, 20));
        Collider<SphereCollider>(entrance, 1.5f, true);
        var entranceScript = entrance.AddComponent<EntranceScript>();
        // The enter button starts inactive; the entrance's trigger has radius 1.5.
        entranceScript.button = Make("EnterButton", Vector3.zero, ui, active: false);
        entranceScript.Player = player;

        RenderSettings.skybox = new Material("Skybox");
        Make("Sky", Vector3.zero).AddComponent<SkyRotationScript>().RotSpeed = 1;
    }

    /// <summary>
    /// waypoints is params, and every call passes the victim's start as the first point.
    /// </summary>
    static void Victim(string name, Vector3 position, float yaw, GameObject player, GameObject policeCalled, GameObject controls, bool idle, params Vector3[] waypoints) {
        var victim = Make(name, position, tag: "Victim");
        victim.transform.eulerAngles = new Vector3(0, yaw, 0);
        Collider<CapsuleCollider>(victim, 0.5f);
        victim.AddComponent<NavMeshAgent>();
        victim.AddComponent<Animator>();
        victim.AddComponent<AudioSource>();
        var script = victim.AddComponent<VictimScript>();
        script.Player = player.transform;
        script.idleNPC = idle;
        script.speed = 1;
        script.multiplyBy = 10;
        script.health = 4;
        script.waypoints = Points(waypoints);
        // Effect names carry the victim's name so the three victims' objects differ, since
        // Game.Named finds only the first match.
        script.effects = new[] { "HitEffect", "DeathEffect" }.Select(n => Make(name + n, position, victim.transform, active: false)).ToArray();
        script.pointToEffect = new[] { Make(name + "EffectPoint", position + Vector3.up, victim.transform) };
        // policeCalled and controls are the same objects for every victim; only the calling icon
        // belongs to this victim.
        script.uiElements = new[] { Make(name + "CallingIcon", Vector3.zero, victim.transform, active: false), policeCalled, controls };
        script.callingBar = Make(name + "CallingBar", Vector3.zero, victim.transform).AddComponent<UIProgressBar>();
        script.audioList = Clips("Punch", "Scream", "Call", "Die", "Police");
        var sight = victim.AddComponent<FieldOfView>();
        sight.viewRadius = 15;
        sight.viewAngle = 90;
        sight.targetMask = 1 << PlayerLayer;
        sight.obstacleMask = 1 << ObstacleLayer;
    }
}
