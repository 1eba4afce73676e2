// The game's start. It does the host's part that Unity does for the scripts in Game/ and no more:
// builds the scenes in code (the engine's scene assets are not written; art and sound are blank
// placeholders), runs the frames on the engine stand-in in stubs/, feeds typed commands and
// prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The static fields are filled by BuildGame and BuildPause each time a scene builds, and the
/// command handlers and screen printers read them.
/// </summary>
public static class Player {
    const string Usage = "commands: wait SECONDS | esc | click ROOM | rclick ROOM | scroll N | drag X Y | continue | restart | look\n"
                       + "ROOM: cabins, caboose, heater or medbay";

    public static Game game;
    public static Room[] rooms;
    public static ThrottleCrankUI crank;
    public static IcingFX ice;
    static Camera view;
    static UIMediator ui;
    static Button continueButton;

    public static void Main() {
        // Invariant culture makes Screen and Look print numbers with a dot whatever the machine's
        // locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Load();
        Console.WriteLine(Screen());
        string line;
        // Runs until standard input ends, printing the screen after each command.
        while ((line = Console.ReadLine()) != null) { Console.WriteLine(Do(line)); }
    }

    /// <summary>Loads scene 0, "Game", as Unity does at start, and plays its first frame; "Pause" is build index 1.</summary>
    public static void Load() {
        // Boot loads the first tuple, so Game must stay first in this list.
        Engine.Boot(("Game", BuildGame), ("Pause", BuildPause));
        // This first frame runs Start on every active, enabled behaviour before the first screen
        // is printed.
        Engine.Frame();
    }

    /// <summary>Runs one command and returns what the screen shows after it.</summary>
    public static string Do(string line) {
        // RemoveEmptyEntries drops the empty words that repeated spaces would make; an empty line
        // leaves w empty, FirstOrDefault gives null and the switch falls to Usage.
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x = 0, y = 0;
        // Room names are lowercased but the typed word is not, so "cabins" matches the room
        // Cabins, while "Cabins" matches none and the command prints Usage.
        var room = w.Length == 2 ? rooms.FirstOrDefault(r => r.name.ToLowerInvariant() == w[1]) : null;
        switch (w.FirstOrDefault()) {
            case "wait" when w.Length == 2 && Number(w[1], out x):
                // Frames are counted as seconds over 0.02, rounded: "wait 1" runs 50 frames, "wait
                // 0.005" gives 0.25, which rounds to 0, so no frame runs.
                for (var i = 0; i < Math.Round(x / Time.unscaledDeltaTime); i++) { Engine.Frame(); }
                break;
            case "esc" when w.Length == 1:
                // The key counts only in this one frame, because Frame clears it at its end.
                Engine.Frame(KeyCode.Escape);
                break;
            case "click" or "rclick" when room != null:
                // Calls the room's click handler directly, as the event system would, then runs
                // one frame for its effects.
                room.OnPointerClick(new PointerEventData { button = w[0] == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right });
                Engine.Frame();
                break;
            case "scroll" when w.Length == 2 && Number(w[1], out x):
                Engine.Frame(scroll: x);
                break;
            case "drag" when w.Length == 3 && Number(w[1], out x) && Number(w[2], out y):
                var e = new PointerEventData { position = new Vector2(x, y), pressEventCamera = view };
                // Acts out a press, one drag event at the same point and the release click, in
                // that order.
                crank.OnInitializePotentialDrag(e);
                crank.OnDrag(e);
                crank.OnPointerClick(e);
                Engine.Frame();
                break;
            case "continue" when w.Length == 1:
                // The button is null until the pause scene has been built once; the frame runs
                // either way.
                if (continueButton) { continueButton.onClick.Invoke(); }
                Engine.Frame();
                break;
            case "restart" when w.Length == 1:
                // Clicks whichever of the win or fail screens is shown; with neither shown nothing
                // is invoked, but both frames still run.
                new[] { ui.winScreen, ui.failScreen }.FirstOrDefault(s => s.activeSelf)?.GetComponent<Button>().onClick.Invoke();
                // The new scene loads at the end of the first frame and starts in the second.
                Engine.Frame();
                Engine.Frame();
                break;
            case "look" when w.Length == 1:
                // Look's text ends in a newline, so the screen follows it on its own lines.
                return Look() + Screen();
            default:
                // Also reached by known commands with the wrong number of words or an unreadable
                // number, since their when clauses fail.
                return Usage;
        }
        return Screen();
    }

    static bool Number(string s, out float value) {
        // NaN and infinities are refused: "wait Infinity" would make the frame loop endless, and
        // "wait NaN" would run no frame.
        return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && float.IsFinite(value);
    }

    /// <summary>The simulated time, then each active text and slider as "Name: text".</summary>
    static string Screen() {
        var lines = new List<string> { "time: " + game.time.ToString("0.00") };
        // Objects is a copy in creation order, so the lines follow the order in which the builders
        // made the objects.
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy)) {
            var text = go.GetComponent<TMP_Text>();
            var fade = go.GetComponent<CanvasRenderer>();
            var slider = go.GetComponent<Slider>();
            // Only the report line template is given a CanvasRenderer in BuildGame, so only report
            // lines show an alpha.
            if (text != null) { lines.Add(go.name + ": " + text.text + (fade != null ? $" (alpha {fade.GetAlpha():0.00})" : "")); }
            // normalizedValue is printed, so the line reads 0 to 1 whatever the slider's range.
            if (slider != null) { lines.Add(go.name + ": " + slider.normalizedValue.ToString("0.000")); }
        }
        return string.Join("\n", lines);
    }

    /// <summary>Each active object that draws or sounds, with what it shows.</summary>
    static string Look() {
        var lines = new List<string>();
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy)) {
            var parts = new List<string>();
            foreach (var c in go.GetComponents<Component>()) {
                switch (c) {
                    case SpriteRenderer r:
                        parts.Add($"sprite {r.sprite?.name} {r.color}{(r.enabled ? "" : " off")}{(r.flipY ? " flipped" : "")}");
                        break;
                    case SpriteMask m:
                        parts.Add($"mask {m.sprite?.name} cutoff {m.alphaCutoff:0.00}");
                        break;
                    case AudioSource a:
                        parts.Add($"sound {a.clip?.name} volume {a.volume:0.00} pitch {a.pitch:0.00} pan {a.panStereo:0.00}{(a.isPlaying ? " playing" : "")}");
                        break;
                    case ParticleSystem p:
                        parts.Add($"particles speed {p.main.startSpeedMultiplier:0.00} rate {p.emission.rateOverTimeMultiplier:0.00} simulation {p.main.simulationSpeed:0.00}");
                        break;
                }
            }
            // Objects with none of the four drawing or sounding components are skipped, even if
            // they have an animator or bodies.
            if (parts.Count == 0) { continue; }
            var animator = go.GetComponent<Animator>();
            if (animator != null) { parts.Add("animator " + string.Join(" ", animator.Parameters.Select(p => p.Key + "=" + p.Value))); }
            // BuildCrewman makes every body unsimulated, so "ragdoll" appears only after a script
            // turns one on.
            if (go.GetComponents<Rigidbody2D>().Any(b => b.simulated)) { parts.Add("ragdoll"); }
            var t = go.transform;
            // An object without a parent is shown as "in scene".
            lines.Add($"{go.name} in {t.parent?.name ?? "scene"} at {t.position} rotation {t.localEulerAngles}: {string.Join("; ", parts)}");
        }
        return string.Join("\n", lines) + "\n";
    }

    static GameObject Make(string name, Component parent = null, float x = 0, float y = 0) {
        var go = new GameObject(name);
        // Parenting comes before the position, so x and y are relative to the parent, or to the
        // world when there is none.
        go.transform.SetParent(parent?.transform);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static T Add<T>(string name, Component parent = null, float x = 0, float y = 0) where T : Component, new() {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    static Sprite Blank(string name) {
        // Each placeholder sprite has 1 by 1 bounds and takes its object's name, which Look
        // prints.
        return new Sprite(name, new Vector3(1, 1));
    }

    static SpriteRenderer Art(string name, Component parent, float x = 0, float y = 0) {
        var r = Add<SpriteRenderer>(name, parent, x, y);
        r.sprite = Blank(name);
        return r;
    }

    static TMP_Text Text(string name, Component parent, string text = "") {
        var t = Add<TMP_Text>(name, parent);
        t.text = text;
        return t;
    }

    static AudioSource Sound(string name, Component parent, float length, bool loop = false) {
        var s = Add<AudioSource>(name, parent);
        s.clip = new AudioClip(name, length);
        s.loop = loop;
        return s;
    }

    static T Room<T>(string name, float x) where T : Room, new() {
        var room = Add<T>(name, null, x, 0);
        // The lit variant starts inactive, so each room first shows its unlit art.
        room.litVariant = Art(name + " lit", room).gameObject;
        room.unlitVariant = Art(name + " unlit", room).gameObject;
        room.litVariant.SetActive(false);
        return room;
    }

    static T Panel<T>(string name, float x) where T : RoomUI, new() {
        // Panels sit at y -4 below the room with the same x: Caboose -2, Medbay 6, Heater 2.
        var panel = Add<T>(name, null, x, -4);
        Art(name + " frame", panel);
        return panel;
    }

    static void BuildGame() {
        game = Add<Game>("Game");
        // The prefab is built first, under its inactive holder.
        game.crewmanPrefab = BuildCrewman();
        Add<Ship>("Ship");
        // This array sets both the names that click and rclick accept and the rooms' x positions
        // -6, -2, 2 and 6.
        rooms = new Room[] { Room<Cabins>("Cabins", -6), Room<Caboose>("Caboose", -2), Room<Heater>("Heater", 2), Room<Medbay>("Medbay", 6) };

        ui = Add<UIMediator>("UI");
        ui.progressBar = Add<Slider>("Progress", ui);
        ui.crewCounter = Text("Crew counter", ui);
        ui.tempText = Text("Temperature", ui);
        // The template goes under a Reports holder and is kept inactive, so Load does not wake it
        // and Screen does not list it.
        ui.reportLineTemplate = Text("Report", Make("Reports", ui).transform);
        ui.reportLineTemplate.gameObject.AddComponent<CanvasRenderer>();
        ui.reportLineTemplate.gameObject.AddComponent<ReportUI>();
        ui.reportLineTemplate.gameObject.SetActive(false);
        ui.winScreen = Make("Win", ui);
        ui.winScreen.AddComponent<Button>();
        Text("Win text", ui.winScreen.transform, "The ship is through the ice");
        // Both end screens start hidden; restart looks for whichever one is active.
        ui.winScreen.SetActive(false);
        ui.failScreen = Make("Fail", ui);
        ui.failScreen.AddComponent<Button>();
        ui.failReasonText = Text("Fail reason", ui.failScreen.transform);
        ui.failTipText = Text("Fail tip", ui.failScreen.transform);
        ui.failScreen.SetActive(false);

        Add<Pause>("Pause");
        crank = Add<ThrottleCrankUI>("Throttle crank");
        crank.handle = Art("Crank handle", crank);

        var reactor = Add<ReactorUI>("Reactor", null, 10, 0);
        reactor.productionBar = Art("Production bar", reactor);
        reactor.consumptionBar = Art("Consumption bar", reactor);
        // Two leak icons are stacked at y 1 and 2 above the reactor.
        reactor.leakIcons = new[] { Art("Leak icon", reactor, 0, 1), Art("Leak icon", reactor, 0, 2) };
        reactor.slowLeakSprite = Blank("slow leak");
        reactor.fastLeakSprite = Blank("fast leak");

        var thermometer = Add<ThermometerUI>("Thermometer", null, 12, 0);
        thermometer.bar = Art("Heat bar", thermometer);
        thermometer.trendArrow = Art("Trend arrow", thermometer, 0, 1);
        thermometer.slowSprite = Blank("slow arrow");
        thermometer.fastSprite = Blank("fast arrow");
        thermometer.realFastSprite = Blank("very fast arrow");
        thermometer.barGradient = new Gradient { colorKeys = new[] { new GradientColorKey(new Color(0, 0.4f, 1), 0), new GradientColorKey(new Color(1, 0.2f, 0), 1) } };

        var caboose = Panel<CabooseUI>("Caboose panel", -2);
        caboose.frame = Art("Provision frame", caboose);
        caboose.fillBar = Art("Provision bar", caboose);
        var medbay = Panel<MedbayUI>("Medbay panel", 6);
        medbay.fillBar = Art("Heal bar", medbay);
        Panel<HeaterUI>("Heater panel", 2);

        var iceObject = Art("Ice", null, 0, -1).gameObject;
        var iceAnimator = iceObject.AddComponent<Animator>();
        iceAnimator.entryState = "Idle";
        iceAnimator.OnBoolChange("Moving", false, "PlayGrowth");
        iceAnimator.OnBoolChange("Moving", true, "PlayShatter");
        ice = iceObject.AddComponent<IcingFX>();
        // The sounds are children of the IcingFX object, with clips of 5 s and 1 s.
        ice.growthSource = Sound("Ice growth", ice, 5);
        ice.shatterSource = Sound("Ice shatter", ice, 1);

        var icing = Add<IcingOverlayUI>("Icing overlay");
        icing.overlay = icing.gameObject.AddComponent<SpriteRenderer>();
        icing.overlay.sprite = Blank("frost");
        icing.mask = Add<SpriteMask>("Frost mask", icing);
        icing.mask.sprite = Blank("frost mask");
        Add<ReactorOverlayUI>("Reactor overlay").overlayVignette = Art("Vignette", null);

        Add<ParticleSystem>("Bubbles").gameObject.AddComponent<BubbleFX>();
        Add<ParticleSystem>("Foam").gameObject.AddComponent<FoamFX>();
        Add<ParticleSystem>("God rays").gameObject.AddComponent<GodsRaysFX>();
        foreach (var name in new[] { "Engine", "Sea" }) {
            var source = Sound(name + " sound", null, 10, true);
            // Both looping sources start playing while the scene builds, before Load wakes any
            // script.
            source.Play();
            if (name == "Engine") { source.gameObject.AddComponent<EngineSFX>(); } else { source.gameObject.AddComponent<SeaSFX>(); }
            source.gameObject.AddComponent<SoundWanderFX>();
        }
        Art("Screw", null, 0, -2).gameObject.AddComponent<ScrewRotor>();
        view = Add<Camera>("Camera");
        view.transform.position = new Vector3(0, 0, -10);
    }

    /// <summary>The crewman prefab under an inactive holder, so that it never wakes itself.</summary>
    static Crewman BuildCrewman() {
        var holder = Make("Prefabs");
        // Load wakes only objects active in the hierarchy, and Run skips inactive ones, so the
        // prefab gets neither Awake nor Start.
        holder.SetActive(false);
        var man = Add<Crewman>("Crewman", holder.transform);
        // names.txt is read from the program's folder; if it is missing, ReadAllText throws out of
        // the scene build and Main stops.
        man.nameList = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "names.txt")));
        var puppet = Art("Puppet", man);
        man.puppet = puppet.transform;
        puppet.gameObject.AddComponent<Animator>().entryState = "Loco";
        puppet.gameObject.AddComponent<Anima2D.Ik2D>();
        // Bodies start unsimulated, so Look reports no ragdoll until a script turns one on.
        puppet.gameObject.AddComponent<Rigidbody2D>().simulated = false;
        Art("Legs", puppet, 0, -0.5f).gameObject.AddComponent<Rigidbody2D>().simulated = false;
        var crewmanUI = Add<CrewmanUI>("Crewman UI", man, 0, 1);
        crewmanUI.crewman = man;
        crewmanUI.foodBar = Add<SpriteMask>("Food bar", crewmanUI);
        crewmanUI.foodBar.sprite = Blank("food bar");
        // Three sickness slots sit side by side at x -0.3, 0 and 0.3.
        crewmanUI.sicknessSlots = new[] { Art("Sickness slot", crewmanUI, -0.3f, 0.3f), Art("Sickness slot", crewmanUI, 0, 0.3f), Art("Sickness slot", crewmanUI, 0.3f, 0.3f) };
        return man;
    }

    static void BuildPause() {
        Add<BulletTime>("Bullet time");
        Text("Paused", null, "Paused");
        // continueButton is replaced each time the pause scene builds.
        continueButton = Add<Button>("Continue");
        // The listener is the Unpause method of an Unpauser on the same object, so "continue"
        // calls it through onClick.
        continueButton.onClick.AddListener(continueButton.gameObject.AddComponent<Unpauser>().Unpause);
    }
}
