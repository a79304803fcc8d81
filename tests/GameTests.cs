/*
 * These tests play the game through text commands, touches, SendMessage-style taps and timed
 * waits, and check positions, Animator parameters and console output. Game.Start builds the scene
 * and Game.Command runs one command such as tap, press, drag, look, wait or release. Each
 * assertion reads state that the commands before it produced, so the order of steps within a test
 * matters. Console output is gathered into one writer and counted by regex, so a sound or link
 * shows up as a printed line.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ChartboostSDK;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays MainScene as the start does: typed commands, touches, SendMessage and frames.
public class GameTests {

    /// <summary>
    /// Holds every line printed since this test's constructor ran, so Count totals are cumulative
    /// within one test.
    /// </summary>
    readonly StringWriter printed = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. The static flags
    /// survive between instances and are reset here before Game.Start rebuilds the scene.
    /// </summary>
    public GameTests() {
        // Console output is process-wide, which is why the assembly attribute turns off parallel
        // tests; otherwise lines from two tests would mix in one writer.
        System.Console.SetOut(printed);
        Engine.HasQuit = false;
        AudioListener.pause = false;
        Game.Start();
    }

    static void Run(params string[] commands) { foreach (var c in commands) Game.Command(c); }
    static GameObject Find(string name) => Game.Named(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    /// <summary>
    /// Returns null for a parameter that was never set, which lets a test tell "never triggered"
    /// apart from false.
    /// </summary>
    static object Param(string name, string parameter) => Get<Animator>(name).parameters.GetValueOrDefault(parameter);
    static void Place(string name, float x, float z) => Find(name).transform.position = new Vector3(x, 0, z);
    static PlayerScript Player => Get<PlayerScript>("Player");
    /// <summary>
    /// Patterns are regexes, so "Step[12]" matches either of the two step clips.
    /// </summary>
    int Count(string pattern) => Regex.Matches(printed.ToString(), pattern).Count;

    // Walks forward from the start onto the katana.
    static void Arm() => Run("press 300 300", "drag 300 500", "wait 1.1", "release");

    /// <summary>
    /// A tap of AttackSound stands for one swing; it enables the weapon collider, and the short
    /// wait lets time pass so the hit is processed before the next tap.
    /// </summary>
    static void Swing(int times) { for (int i = 0; i < times; i++) Run("tap Player AttackSound", "wait 0.04"); }

    // Places the armed player so that its weapon reaches the pedestrian, and swings.
    static void HitVictim(string name, int times) {
        var at = Find(name).transform.position;
        // An offset of 0.5 on both axes leaves the player about 0.71 from the victim, close enough
        // for the weapon to reach it.
        Place("Player", at.x - 0.5f, at.z - 0.5f);
        Swing(times);
    }

    [Fact]
    public void JoystickWalksThePlayerTheWayTheStickPoints() {
        // A drag 200 pixels up the screen points the stick forward. Half a second of walking lands
        // the player between 2 and 3 along z, with x unchanged.
        Run("tap MainMenu StartGame", "press 300 300", "drag 300 500", "wait 0.5");
        var p = Find("Player").transform.position;
        Assert.InRange(p.z, 2, 3);
        Assert.Equal(0, p.x, 2);
        // Speed is 1 while the stick is held and drops to 0 one step after release.
        Assert.Equal(1f, Param("Player", "Speed"));
        Run("release", "wait 0.04");
        Assert.Equal(0f, Param("Player", "Speed"));
    }

    [Fact]
    public void KnobStopsAtMaxDistAndASecondFingerIsIgnored() {
        var joystick = Get<Joystick>("Joystick");
        Run("press 300 300", "drag 300 900");
        // A 600-pixel drag still leaves the knob within about 102.67 of the background centre.
        Assert.Equal(102.67f, Vector3.Distance(Find("joystickImage").transform.localPosition, Find("joystickBG").transform.localPosition), 1);
        // Finger 5 presses, drags and releases, but the direction still comes from the first
        // finger; only that finger's release resets it to zero.
        UICamera.Press(joystick.gameObject, 5, new Vector2(1000, 100));
        UICamera.Drag(joystick.gameObject, 5, new Vector2(1000, 900));
        UICamera.Release(joystick.gameObject, 5);
        Assert.Equal(new Vector2(0, -1), joystick.GetDirection());
        Run("release");
        Assert.Equal(Vector2.zero, joystick.GetDirection());
    }

    [Fact]
    public void PlayerTurnsTheShortWayRoundPast180() {
        Find("Player").transform.eulerAngles = new Vector3(0, 190, 0);
        // The drag vector (50, 86.6) has length 100 and points about 30° off forward. From a yaw
        // of 190, turning down through 180 covers 160° while turning up through 360 covers 200°,
        // so one step leaves the yaw between 150 and 180.
        Run("press 300 300", "drag 350 386.6", "wait 0.04");
        Assert.InRange(Find("Player").transform.eulerAngles.y, 150, 180);
    }

    [Fact]
    public void DraggingTheCameraTurnsTheRigAndTheWalk() {
        // A 192-pixel horizontal look turns the rig 20°.
        Run("look 192 0", "wait 0.04");
        Assert.Equal(20, Find("CameraRig").transform.eulerAngles.y, 1);
        Run("press 300 300", "drag 300 500", "wait 1");
        var p = Find("Player").transform.position;
        // Walking "forward" after the turn follows the rig, so x/z is near tan 20° ≈ 0.36.
        Assert.InRange(p.x / p.z, 0.2, 0.4);
        // The rig's position tracks the player's exactly.
        Assert.Equal(p, Find("CameraRig").transform.position);
    }

    [Fact]
    public void AttackFacesTheNearestTargetWithin5AndAlternatesSwings() {
        Run("tap MainMenu StartGame", "tap Player Attack");
        // Attacking before a weapon is held never sets the swing parameter.
        Assert.Null(Param("Player", "Attack Right"));
        Arm();
        Place("Player", -6, 12);
        Run("tap Player Attack");
        // At (-6, 12) the nearest target within 5 lies toward -x, so the player faces 270. The
        // next attack, at (2, 12), faces 0 and uses the other swing.
        Assert.Equal(270, Find("Player").transform.eulerAngles.y, 1);
        Assert.Equal(true, Param("Player", "Attack Right"));
        Place("Player", 2, 12);
        Find("Player").transform.eulerAngles = Vector3.zero;
        Run("tap Player Attack");
        Assert.Equal(0, Find("Player").transform.eulerAngles.y, 1);
        Assert.Equal(true, Param("Player", "Attack Left"));
        Run("tap Player AttackSound");
        // AttackSound enables the weapon collider and prints one Swing line; DeActivateKatan
        // disables it again.
        Assert.True(Get<SphereCollider>("Katana").enabled);
        Assert.Equal(1, Count("Player plays Swing"));
        Run("tap Player DeActivateKatan");
        Assert.False(Get<SphereCollider>("Katana").enabled);
    }

    [Fact]
    public void WeaponsArePickedUpSwappedAndDropped() {
        Arm();
        Assert.Equal("Katana", Player.weapon.name);
        Assert.Equal("Weapon", Player.weapon.tag);
        // Walking onto the axe swaps weapons. The katana is left behind tagged PickUp, with its
        // collider enabled and no parent.
        Place("Player", 5, 0);
        Run("wait 0.04");
        Assert.Equal("Axe", Player.weapon.name);
        Place("Player", 5, 10);
        Run("wait 1.1");
        Assert.Equal("PickUp", Find("Katana").tag);
        Assert.True(Get<SphereCollider>("Katana").enabled);
        Assert.Null(Find("Katana").transform.parent);
        // After DropWeapon and a walk away, no weapon is held. Coming back to the drop point picks
        // the axe up again.
        Run("tap Player DropWeapon");
        Place("Player", 5, 20);
        Run("wait 1.1");
        Assert.Null(Player.weapon);
        Place("Player", 5, 10);
        Run("wait 0.04");
        Assert.Equal("Axe", Player.weapon.name);
    }

    [Fact]
    public void TitanBlowsTakeAFifthAndTheBarRefills() {
        Run("tap MainMenu TitanMode", "wait 0.04");
        // Standing on the titan's toes puts the player inside the leg collider when it is
        // activated.
        Find("Player").transform.position = Find("RightToes").transform.position;
        Run("tap Titan ActivateLegCollider", "wait 0.04");
        // One blow takes the bar from 1 to 0.8. The collider is then disabled so the same stomp
        // cannot hit twice.
        Assert.InRange(Player.healthBar.value, 0.8f, 0.81f);
        Assert.True(Player.healthBar.gameObject.activeSelf);
        Assert.False(Get<SphereCollider>("RightToes").enabled);
        // After 11 seconds without a hit the bar is full again and hidden.
        Run("wait 11");
        Assert.Equal(1, Player.healthBar.value);
        Assert.False(Player.healthBar.gameObject.activeSelf);
    }

    [Fact]
    public void PlayerDiesAtZeroAndTheEndPanelFreezesTime() {
        Run("tap MainMenu TitanMode", "wait 0.04");
        Find("Player").transform.position = Find("RightToes").transform.position;
        // At a fifth per blow, five blows reach zero; six are applied. Death 1 is the plain death,
        // and the end panel appears about 3 seconds later with time frozen.
        for (int i = 0; i < 6; i++) Run("tap Titan ActivateLegCollider", "wait 0.04");
        Assert.Equal(1, Param("Player", "Death"));
        Assert.Equal("You died", Player.killLabel[1].text);
        Assert.False(Find("Controls").activeSelf);
        Run("wait 3.1");
        Assert.True(Find("EndPanel").activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData("Car", 1, "You died")]
    [InlineData("Water", 2, "drowned")]
    public void CarsKillAndWaterDrowns(string killer, int death, string label) {
        // The Death parameter separates causes: 1 for a car and 2 for water, each with its own
        // label.
        Find("Player").transform.position = Find(killer).transform.position;
        Run("wait 0.04");
        Assert.Equal(death, Param("Player", "Death"));
        Assert.Equal(label, Player.killLabel[1].text);
    }

    [Fact]
    public void CounterShowsPointsAndPlaysTheKillSoundASecondLater() {
        Run("tap Player Counter");
        Assert.Equal("POINTS:1", Player.killLabel[0].text);
        // The kill sound is delayed, so no Kill line exists until after the 1.1-second wait.
        Assert.Equal(0, Count("plays Kill"));
        Run("wait 1.1");
        Assert.Equal(1, Count("Player plays Kill"));
    }

    [Fact]
    public void StepAndRunPlayTheirClipsUnlessSoundIsOff() {
        Run("tap Player Step", "tap Player Run");
        Assert.Equal(1, Count("Player plays Step[12]"));
        Assert.Equal(1, Count("Player plays Run[12]"));
        // UnMuteSound toggles sound, so the first Step after it is silent and the one after the
        // second toggle plays. That gives 2 step lines in all.
        Run("tap Player UnMuteSound", "tap Player Step", "tap Player UnMuteSound", "tap Player Step");
        Assert.Equal(2, Count("Step[12]"));
    }

    [Fact]
    public void StartGameAndTitanModeEachHideTheOtherSide() {
        Run("tap MainMenu StartGame");
        Assert.False(Find("Titan").activeSelf);
        Assert.True(Find("PauseButton").activeSelf);
        Assert.False(Find("MainMenuPanel").activeSelf);
        Assert.Equal(true, Param("Player", "StartGame"));
        // Starting again inside the same test gives TitanMode a fresh scene, undoing what
        // StartGame hid.
        Game.Start();
        Run("tap MainMenu TitanMode");
        Assert.False(Find("Victim_Walker").activeSelf);
        Assert.True(Find("Titan").activeSelf);
        Assert.Equal("Titan", Player.tagString);
    }

    [Fact]
    public void PauseTogglesTimeAndTheElements() {
        // Pause acts as a toggle: the first tap freezes time and swaps Controls for ResumeButton,
        // and the second undoes both.
        Run("tap MainMenu StartGame", "tap MainMenu Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Find("Controls").activeSelf);
        Assert.True(Find("ResumeButton").activeSelf);
        Run("tap MainMenu Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Find("Controls").activeSelf);
        Assert.False(Find("ResumeButton").activeSelf);
    }

    [Fact]
    public void StoreLinksAndQuit() {
        Run("tap MainMenu Store");
        Assert.True(Find("ComingSoon").activeSelf);
        Run("tap MainMenu Cancel");
        Assert.False(Find("ComingSoon").activeSelf);
        Assert.True(Find("MainMenuPanel").activeSelf);
        Run("tap MainMenu Facebook", "tap MainMenu Youtube", "tap MainMenu VK", "tap MainMenu Twitter");
        Assert.Equal(4, Count("Opens https://"));
        Run("tap MainMenu QuitGame");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void RestartShowsTheAdAndLoadsMainSceneAgainAndAModeForcesAnAdAt60s() {
        var player = Find("Player");
        // Restart shows one ad and reloads the scene, so Find returns a new Player object.
        Run("tap MainMenu Restart", "wait 0.1");
        Assert.Equal(1, Count("Chartboost shows"));
        Assert.NotSame(player, Find("Player"));
        // Timed from StartGame, 59.8 seconds show no second ad, while 60.1 seconds do.
        Run("tap MainMenu StartGame", "wait 59.8");
        Assert.Equal(1, Count("Chartboost shows"));
        Run("wait 0.3");
        Assert.Equal(2, Count("Chartboost shows"));
    }

    [Fact]
    public void ShowAdShowsACachedAdOrElseCachesOne() {
        // Two taps give one shown ad and leave an interstitial cached at HomeScreen.
        Run("tap Chartboost ShowAd", "tap Chartboost ShowAd");
        Assert.Equal(1, Count("Chartboost shows"));
        Assert.True(Chartboost.hasInterstitial(CBLocation.HomeScreen));
    }

    [Fact]
    public void TitanPatrolsFarChasesNearStompsOrBeatsCloseAndPatrolsAgain() {
        Run("tap MainMenu TitanMode", "wait 1");
        var titan = Find("Titan").transform;
        // With the player far away, the titan patrols; one second moves it to x between 2 and 4.
        Assert.InRange(titan.position.x, 2, 4);
        Place("Player", 3, 50);
        Run("wait 1");
        // At (3, 50) the player is in chase range, and the titan closes in to z 55–57 within a
        // second.
        Assert.InRange(titan.position.z, 55, 57);
        Place("Player", titan.position.x, titan.position.z - 3);
        Run("wait 0.04");
        // Standing 3 in front gives a stomp when unwounded and a beat when wounded.
        Assert.Equal(true, Param("Titan", "Stump"));
        Get<TitanScript>("Titan").wounded = true;
        Run("wait 0.04");
        Assert.Equal(true, Param("Titan", "Beat"));
        // These taps fire the animation events. LoockAtPlayer faces the player, who stands 3
        // toward -z, hence a yaw of 180.
        Run("tap Titan PlayEffect", "tap Titan ActivateArmCollider", "tap Titan LoockAtPlayer");
        Assert.True(Find("StompEffect").activeSelf);
        Assert.True(Get<SphereCollider>("RightHanditem_Null").enabled);
        Assert.Equal(180, titan.eulerAngles.y, 1);
        // Back beyond 20 after the chase, it patrols onto its waypoint and on to the next.
        Place("Player", 0, -100);
        Run("wait 4");
        Assert.Equal(2, Get<TitanScript>("Titan").curWaypoint);
    }

    [Fact]
    public void WeaponHitsWoundKillCountAndReviveTheTitanAtTheNextWaypoint() {
        Run("tap MainMenu TitanMode");
        Arm();
        var titan = Get<TitanScript>("Titan");
        // The titan is larger, so the player stands 2.5 behind it along z instead of 0.5.
        Place("Player", titan.transform.position.x - 0.5f, titan.transform.position.z - 2.5f);
        Swing(5);
        Assert.False(titan.wounded);
        Swing(1);
        // Six swings bring the bar to 0.7, which is 0.05 per hit. The sixth hit sets wounded, and
        // 20 hits in all reach 0 and count a kill.
        Assert.Equal(0.7f, titan.healthBar.value, 3);
        Assert.True(titan.wounded);
        Swing(14);
        Assert.Equal(1, Player.kills);
        Assert.False(Get<CapsuleCollider>("Titan").enabled);
        titan.curWaypoint = 3;
        Place("Player", 0, -100);
        // Just before 15 seconds the dead titan's bar is still 0. At 15.1 seconds it is full again
        // at the waypoint after 3, near x 0 to 1.
        Run("wait 14.8");
        Assert.Equal(0, titan.healthBar.value);
        Run("wait 0.3");
        Assert.Equal(1, titan.healthBar.value);
        Assert.InRange(titan.transform.position.x, 0, 1);
    }

    [Fact]
    public void HitPedestrianFleesAndEveryWitnessCallsThePolice() {
        Run("tap MainMenu StartGame");
        Arm();
        // This spot is inside Victim_Talking_1's view, as in the sight theory case that expects
        // true. The wait lets detection update.
        Place("Player", -8.5f, 11.5f);
        Run("wait 1.05");
        HitVictim("Victim_Talking_2", 1);
        var hit = Get<VictimScript>("Victim_Talking_2");
        Assert.True(hit.Attacked);
        // One hit takes health from 4 to 3. The pedestrian who saw it calls the police, while the
        // unseeing walker stays calm.
        Assert.Equal(3, hit.health);
        Assert.True(Get<VictimScript>("Victim_Talking_1").Attacked);
        Assert.Equal(true, Param("Victim_Talking_1", "CallingPolice"));
        Assert.False(Get<VictimScript>("Victim_Walker").Attacked);
        float before = Vector3.Distance(hit.transform.position, Find("Player").transform.position);
        Run("tap Victim_Talking_2 Resume", "wait 1");
        // After Resume, the hit pedestrian moves away, more than 2 farther within a second.
        Assert.True(Vector3.Distance(hit.transform.position, Find("Player").transform.position) > before + 2);
    }

    [Fact]
    public void WitnessCallsOnlyWhenDetectedUnhurtAndNotYetCalling() {
        var victim = Get<VictimScript>("Victim_Walker");
        // An undetected witness does nothing. A detected one does nothing if already hurt (health
        // 3), calls when unhurt (4), and ignores a repeat while calling, so Call plays once.
        victim.Witness();
        victim.Detected = true;
        victim.health = 3;
        victim.Witness();
        Assert.False(victim.Attacked);
        victim.health = 4;
        victim.Witness();
        victim.Witness();
        Assert.True(victim.Attacked);
        Assert.Equal(1, Count("Victim_Walker plays Call"));
    }

    [Fact]
    public void TheCallingBarEmptiesIn50sAndTheGameIsLost() {
        Place("Player", -8.5f, 11.5f);
        // Once the call starts, the police bar runs 50 seconds: not lost at 49, lost by 50.2, with
        // time frozen and Police played once.
        Run("wait 1.05", "tap Victim_Talking_1 Witness", "wait 49");
        Assert.False(Find("PoliceCalled").activeSelf);
        Run("wait 1.2");
        Assert.True(Find("PoliceCalled").activeSelf);
        Assert.False(Find("Controls").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(1, Count("plays Police"));
    }

    [Fact]
    public void FourHitsKillAPedestrianWhoRevivesAt15sAtTheNextWaypoint() {
        Run("tap MainMenu StartGame");
        Arm();
        // Three hits leave the pedestrian alive, and the fourth kills it and ends its attacked
        // state.
        HitVictim("Victim_Talking_2", 3);
        Assert.Equal(0, Player.kills);
        Swing(1);
        var victim = Get<VictimScript>("Victim_Talking_2");
        Assert.Equal(1, Player.kills);
        Assert.False(victim.Attacked);
        // DeathStat picks one death animation between 1 and 12.
        Assert.InRange((int)Param("Victim_Talking_2", "DeathStat"), 1, 12);
        Run("wait 14.9");
        Assert.Equal(0, victim.health);
        Run("wait 0.1");
        // At 15 seconds the pedestrian revives with health 4 and DeathStat 0, at its next waypoint
        // (-8, 0, 14).
        Assert.Equal(4, victim.health);
        Assert.Equal(0, Param("Victim_Talking_2", "DeathStat"));
        Assert.True(Vector3.Distance(victim.transform.position, new Vector3(-8, 0, 14)) < 0.5f);
    }

    [Fact]
    public void BoundaryTurnsAFleeingPedestrianBack() {
        Run("tap MainMenu StartGame");
        Arm();
        Place("Victim_Walker", 26, 10);
        HitVictim("Victim_Walker", 1);
        // Past x 28 the fleeing walker is turned to face -x (270), and after Resume it heads back
        // to between 20 and 26.
        Place("Victim_Walker", 28, 10);
        Run("wait 0.04");
        Assert.Equal(270, Find("Victim_Walker").transform.eulerAngles.y, 1);
        Run("tap Victim_Walker Resume", "wait 1");
        Assert.InRange(Find("Victim_Walker").transform.position.x, 20, 26);
    }

    [Theory]
    [InlineData(-8.5f, 11.5f, true)]
    [InlineData(0, 12, false)]
    [InlineData(-5, 3.3f, false)]
    public void PedestrianSeesThePlayerInItsConeUnlessAnObstacleBlocks(float x, float z, bool seen) {
        Place("Player", x, z);
        Run("wait 1.05");
        // Of the three spots, only (-8.5, 11.5) is seen.
        Assert.Equal(seen, Get<VictimScript>("Victim_Talking_1").Detected);
        var sight = Get<FieldOfView>("Victim_Talking_1");
        // With the flag true the angle is a world yaw, so 90 gives +x. With false the pedestrian's
        // own yaw is added; the result (0, 0, -1) means a total of 180, so its yaw is 90.
        Assert.Equal(new Vector3(1, 0, 0), sight.DirFromAngle(90, true));
        Assert.Equal(new Vector3(0, 0, -1), sight.DirFromAngle(90, false));
    }

    [Fact]
    public void EntranceShowsItsButtonAndMovesThePlayer() {
        Place("Player", -11, 20);
        Run("wait 0.04");
        // The enter button shows only while the player is near the entrance: at z 20 but not at z
        // 25.
        Assert.True(Find("EnterButton").activeSelf);
        Place("Player", -11, 25);
        Run("wait 0.04");
        Assert.False(Find("EnterButton").activeSelf);
        var moves = new[] { ("EnterSchool_1", new Vector3(-8, -100, 14)), ("EnterSchool_2", new Vector3(8, -100, 14)),
            ("ExitSchool_1", new Vector3(-11, 1, 14)), ("ExitSchool_2", new Vector3(-43, 1, 13)) };
        // Each entrance method puts the player at a fixed point, whatever its position before.
        foreach (var (method, position) in moves) {
            Run("tap SchoolEntrance " + method);
            Assert.Equal(position, Find("Player").transform.position);
        }
    }

    [Fact]
    public void CarDrivesRoundItsWaypoints() {
        Run("wait 2");
        var car = Get<VehicleSripte>("Car");
        // Two seconds bring the car to waypoint 1. From the last waypoint, 3, reaching it wraps
        // the index back to 0.
        Assert.Equal(1, car.curWaypoint);
        Assert.InRange(car.transform.position.x, -36, -33);
        car.curWaypoint = 3;
        Place("Car", -50, -30);
        Run("wait 0.04");
        Assert.Equal(0, car.curWaypoint);
    }

    [Fact]
    public void SkyTurnsWithTime() {
        Run("wait 1");
        // The skybox rotation equals elapsed time, one degree per second.
        Assert.Equal(Time.time, RenderSettings.skybox.GetFloat("_Rotation"), 3);
    }

    [Fact]
    public void ActionsPulseAndDelay() {
        var player = Player;
        var anim = player.anim;
        int got = 0;
        // Integer ids become string keys in parameters. A call without a delay sets its value at
        // once, and AnimateOnceFloat sets 2.5.
        player.StartCoroutine(Actions.AnimateOnce(anim, 1));
        player.StartCoroutine(Actions.AnimateOnce(anim, 2, 0.5f));
        player.StartCoroutine(Actions.AnimateOnceFloat(anim, 3, 2.5f));
        player.StartCoroutine(Actions.SetBool(anim, 4, true, 0.5f));
        player.StartCoroutine(Actions.DelayCall(() => got += 1, 0.5f));
        player.StartCoroutine(Actions.DelayCall<int>(v => got += v, 10, 0.5f));
        Assert.Equal(true, anim.parameters["1"]);
        Assert.Equal(2.5f, anim.parameters["3"]);
        // By 0.49 seconds the immediate pulses are reset (false, 0), and nothing delayed by 0.5
        // has run yet.
        Engine.Frame(0.49f);
        Assert.Equal(false, anim.parameters["1"]);
        Assert.Equal(0f, anim.parameters["3"]);
        Assert.False(anim.parameters.ContainsKey("2") || anim.parameters.ContainsKey("4") || got > 0);
        // At 0.51 seconds the delayed set, the bool and both calls have run, giving got = 1 + 10 =
        // 11. One more frame resets the delayed pulse "2".
        Engine.Frame(0.02f);
        Assert.Equal(true, anim.parameters["2"]);
        Assert.Equal(true, anim.parameters["4"]);
        Assert.Equal(11, got);
        Engine.Frame(0.02f);
        Assert.Equal(false, anim.parameters["2"]);
    }
}
