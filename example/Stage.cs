/*
 * Builds one scene in the shared host by creating objects, giving them colliders and the game's
 * scripts, and setting the scripts' fields to point at each other. Run then turns each typed
 * command into zero or more host frames, and Report reads back active flags, sounds, positions,
 * the animator and the novel status after those frames. The constructor must come first, because
 * it empties the host and registers every component; all later commands act on that one scene. The
 * player moves only through its CharacterController, at WalkSpeed, so every walk is cut into whole
 * frames.
 */
using System;
using System.Globalization;
using System.Linq;
using Novel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage scene, built from the game's classes and wired as their fields say, and the typed
/// commands that play it. The enemy is made before RuleControl, so its script runs first and a
/// death is handled in the frame it happens; the talk runs after RuleControl.
/// </summary>
public class Stage
{
    /// <summary>
    /// Units per second; with the host's 0.02 s frame, one walk frame moves at most 0.04 units.
    /// </summary>
    public const float WalkSpeed = 2;

    /// <summary>
    /// Kept so that Report can show their active flags and positions, and so that callers can
    /// inspect them after frames.
    /// </summary>
    public readonly GameObject player, lights, prompt, roomLights, gameOver, miyamori, battery, enemy, startObject;
    public readonly PlayerMain playerMain;
    public readonly CharacterController controller;
    public readonly Collider beam;
    public readonly AudioSource switchSound, crash, bgm;
    public readonly Talk talk;
    public readonly Teropp teropp;
    public readonly Image image;
    public readonly Animator animator;
    public readonly Rigidbody miyamoriBody;
    public readonly HitTrigger killTrigger;
    public readonly PlayerBeamReciever notEntry;

    public Stage()
    {
        // Emptying the host first stops components from an earlier Stage or test from running in
        // these frames; callJoker(null, null) resets the novel status, so Report prints "-" and an
        // empty label until something asks for a scenario.
        Host.Clear();
        NovelSingleton.StatusManager.callJoker(null, null);

        // Camera, lights and beam are chained under the player, so a turn of the player swings the
        // camera's view and the beam with it.
        player = Make("player", 0, 0);
        controller = player.AddComponent<CharacterController>();
        playerMain = player.AddComponent<PlayerMain>();
        var cameraObject = Make("camera", 0, 0, player);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<PlayerRaySender>();
        lights = Make("lights", 0, 0, cameraObject);
        var beamObject = Make("beam", 0, 3, lights);
        // A trigger of radius 2.5 centred 3 units ahead, so while facing +z it spans z 0.5 to 5.5.
        beam = Sphere(beamObject, 2.5f, true);
        beamObject.AddComponent<PlayerBeam>();
        gameOver = new GameObject("game over");
        playerMain.enargy = new PlayerMain.Enargy { enargyDownSpeed = 0.05f };
        playerMain.lightsObject = lights;
        playerMain.cameraObject = cameraObject;
        playerMain.gameOverObject = gameOver;

        // The switch sits 3 units along +x from the player's start, so "turn 90" brings it
        // straight in front of the camera.
        var switchBox = Make("switch", 3, 0);
        Sphere(switchBox, 0.5f, false);
        switchBox.AddComponent<PlayerRayReciever>();
        switchSound = switchBox.AddComponent<AudioSource>();
        var box = switchBox.AddComponent<RecierverTestBox>();
        // Prompt and room lights are bare objects; the stage keeps them only so that Report can
        // show whether they are active.
        box.text = prompt = new GameObject("prompt");
        box.lightObjects = new[] { roomLights = new GameObject("room lights") };

        miyamori = Make("miyamori", 3, 2);
        animator = miyamori.AddComponent<Animator>();
        // The controllers are named so that Report can print which one the animator holds at the
        // moment.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { name = "idle" };
        miyamoriBody = miyamori.AddComponent<Rigidbody>();
        var miyamoriMain = miyamori.AddComponent<MiyamoriMain>();
        miyamoriMain.walkAnimator = new RuntimeAnimatorController { name = "walk" };
        var friend = miyamori.AddComponent<Friend>();
        friend.playerObject = player;
        friend.targetPlayerDiff = new Vector3(-1.5f, 0, -1);

        teropp = new GameObject("caption").AddComponent<Teropp>();
        teropp.text = "Find the way out with Miyamori";
        teropp.time = 3;

        battery = new GameObject("battery");
        image = battery.AddComponent<Image>();
        var denchi = battery.AddComponent<DenchiImage>();
        // Named sprites let Report print which one the battery Image shows.
        denchi.denchi100 = new Sprite { name = "denchi100" };
        denchi.denchi75 = new Sprite { name = "denchi75" };
        denchi.denchi50 = new Sprite { name = "denchi50" };
        denchi.denchi25 = new Sprite { name = "denchi25" };
        denchi.denchi0 = new Sprite { name = "denchi0" };

        enemy = Make("enemy", 0, 20);
        enemy.AddComponent<Rigidbody>();
        Sphere(enemy, 0.5f, false);
        enemy.AddComponent<PlayerBeamReciever>();
        var enemyMain = enemy.AddComponent<EnemyMain>();
        // As a child of the enemy, the kill trigger moves with it; Host finds the enemy's
        // Rigidbody through the parent, so this trigger never meets the enemy's own sphere, which
        // shares that body.
        var kill = Make("kill trigger", 0, 20, enemy);
        Sphere(kill, 1, true);
        enemyMain.killTrigger = killTrigger = kill.AddComponent<HitTrigger>();
        var enemyStart = Make("enemy start", 0, 8);
        // This trigger has no Rigidbody, so it meets only colliders with one, or the player's
        // CharacterController: the player sets it off within 1 + 0.5 = 1.5 units, e.g. anywhere
        // from z 6.5 to 9.5 on x = 0.
        Sphere(enemyStart, 1, true);
        enemyMain.playerHitTirigger = enemyStart.AddComponent<HitTrigger>();
        var notEntryObject = Make("not entry", 0, 14);
        // Its own Rigidbody is what lets the beam, which has no body anywhere up its parents,
        // register against this trigger.
        notEntryObject.AddComponent<Rigidbody>();
        Sphere(notEntryObject, 1, true);
        enemyMain.notEntryReciever = notEntry = notEntryObject.AddComponent<PlayerBeamReciever>();

        var charge = Make("charge station", -4, 0);
        // The player's controller touches it within 1.5 units, e.g. after "walk -3 0" from the
        // start.
        Sphere(charge, 1, true);
        charge.AddComponent<EnargyCharge>().playerHit = charge.AddComponent<HitTrigger>();

        var exit = Make("exit", 0, -6);
        Sphere(exit, 1, true);
        exit.AddComponent<HitTrigger>();
        exit.AddComponent<SceneMover>().nextSceneName = "stage2";

        // Placed far from everything, so it meets nothing; "click" reaches its script directly.
        startObject = Make("start", 10, -10);
        Sphere(startObject, 0.5f, false);
        startObject.AddComponent<start>();

        var rule = new GameObject("rule").AddComponent<RuleControl>();
        talk = new GameObject("talk").AddComponent<Talk>();
        talk.talks = new[] { "#Miyamori", "The lights are back!", "#You", "Stay close to me.", "#Miyamori", "Keep the torch charged." };
        rule.gameOverSceneName = "gameover";
        rule.playerMain = playerMain;
        rule.miyamoriMain = miyamoriMain;
        rule.switichEvent1 = box;
        rule.eventTalk1 = talk;
        rule.teropp1 = teropp;
        rule.denchiImage = denchi;
        rule.gameOverSource = new GameObject("game over sound").AddComponent<AudioSource>();
        rule.gushaSound = crash = new GameObject("crash").AddComponent<AudioSource>();
        rule.stageBGM = bgm = new GameObject("bgm").AddComponent<AudioSource>();
        // Started here, so the very first Report already lists bgm among the sounds.
        bgm.Play();
    }

    /// <summary>
    /// The position is set after the parent, and Transform keeps world places, so x and z are world
    /// coordinates and y is always 0.
    /// </summary>
    static GameObject Make(string name, float x, float z, GameObject parent = null)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.position = new Vector3(x, 0, z);
        return g;
    }

    static Collider Sphere(GameObject g, float radius, bool trigger)
    {
        var c = g.AddComponent<Collider>();
        c.radius = radius;
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>Runs one command: wait SECONDS, space, walk DX DZ, turn DEGREES or click.</summary>
    public void Run(string command)
    {
        // Empty entries are dropped, so extra spaces are harmless; a missing argument throws
        // IndexOutOfRangeException and a bad number throws FormatException.
        var w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait":
                // Seconds become frames, rounded to even: "wait 1" runs 50 frames, while "wait
                // 0.01" gives Math.Round(0.5) = 0 and runs none.
                for (int i = (int)Math.Round(Number(1) / Time.deltaTime); i > 0; i--)
                {
                    Host.Frame();
                }
                break;
            case "space":
                // The press is recorded before the frame, so GetKeyDown reads true in exactly that
                // frame; Host clears it when the frame ends.
                Host.Press(KeyCode.Space);
                Host.Frame();
                break;
            case "walk":
                var way = new Vector3(Number(1), 0, Number(2));
                // A walk of length L takes L / 0.04 frames, rounded up, so no step moves more than
                // 0.04 units; a zero walk gives 0 steps and runs no frame, so the division by
                // steps never happens.
                int steps = (int)Math.Ceiling(way.magnitude / (WalkSpeed * Time.deltaTime));
                for (int i = 0; i < steps; i++)
                {
                    controller.Move(way / steps);
                    Host.Frame();
                }
                break;
            case "turn":
                // The turn is multiplied on the left, so it turns about the world's up axis; a
                // positive angle turns forward from +z toward +x.
                player.transform.rotation = Quaternion.Euler(0, Number(1), 0) * player.transform.rotation;
                Host.Frame();
                break;
            case "click":
                // OnMouseDown is invoked on each script of the start object directly; no ray or
                // cursor position is involved.
                startObject.SendMessage("OnMouseDown");
                Host.Frame();
                break;
            default:
                // An unknown word runs no frame; Main still prints a Report afterwards.
                Console.WriteLine("commands: wait SECONDS, space, walk DX DZ, turn DEGREES, click");
                break;
        }
    }

    /// <summary>What the screen and the speakers show now.</summary>
    public string Report()
    {
        // activeInHierarchy makes a child read "off" when any parent is inactive, e.g. the torch
        // when the camera is off.
        string On(GameObject g) => g.activeInHierarchy ? "on" : "off";
        var sounds = new[] { switchSound, crash, bgm }.Where(s => s.isPlaying).Select(s => s.gameObject.name);
        // Invariant formatting keeps the decimal point fixed whatever the machine culture; a
        // battery with no sprite prints an empty name rather than "hidden".
        return FormattableString.Invariant($@"[{Time.time:F2} s] screen: {string.Join(" | ", Host.Labels.Select(l => "\"" + l + "\""))}
  prompt {On(prompt)}, room lights {On(roomLights)}, torch {On(lights)}, battery {(battery.activeInHierarchy ? image.sprite?.name : "hidden")}, game over {On(gameOver)}
  sounds: {string.Join(", ", sounds)}; scene asked for: {Application.loadedLevelName ?? "-"}; novel: {NovelSingleton.StatusManager.scenario ?? "-"} ""{NovelSingleton.StatusManager.label}""
  player {player.transform.position}, enemy {enemy.transform.position}, miyamori {miyamori.transform.position} {animator.runtimeAnimatorController.name} Yorokobi={animator.GetBool("Yorokobi")} Speed={animator.GetFloat("Speed"):F2}");
    }
}
