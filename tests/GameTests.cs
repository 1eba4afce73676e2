/*
 * Every test calls Load first, then drives the game with Player.Do text commands such as continue,
 * wait, esc, click, rclick, scroll and drag. It checks both the returned screen text and component
 * state reached through Engine.Objects and Player's members. The screen text is matched as
 * label-and-value fragments like "Paused: Paused" or "Crew counter: Crew: 7/8". Several tests
 * change tuning fields on Player.game or on crewmen before or between waits, so that timing and
 * chance outcomes fall inside short waits.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test a feature of the game, through the player's own scene and commands.</summary>
public class GameTests {
    /// <summary>
    /// Seeding comes before Player.Load, so anything the load draws from UnityEngine.Random follows
    /// the same sequence on every run.
    /// </summary>
    internal static void Load() {
        UnityEngine.Random.InitState(7);
        Player.Load();
    }

    /// <summary>
    /// Inactive objects count too, and First throws InvalidOperationException when no object
    /// carries a T.
    /// </summary>
    internal static T Find<T>() { return Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null); }
    /// <summary>
    /// Only objects active in the hierarchy are kept; several tests take this array once and keep
    /// indexing it after a crewman dies.
    /// </summary>
    internal static Crewman[] Crew() { return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Crewman>()).Where(c => c != null).ToArray(); }
    /// <summary>
    /// Matches the exact scene name such as Cabins, while commands use lower case such as cabins;
    /// First throws when no room has the name.
    /// </summary>
    internal static Room Room(string name) { return Player.rooms.First(r => r.name == name); }

    [Fact]
    public void VoyageStartsPausedWithAFullCrewNamedFromTheList() {
        Load();
        Assert.True(SceneManager.GetSceneByName("Pause").isLoaded);
        // Paused means a simulation speed of 0 while Time.timeScale is held at 0.1 rather than 0;
        // the tuple checks both at once.
        Assert.Equal((0.0, 0.1f), (Player.game.simulationSpeed, Time.timeScale));
        var names = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "names.txt"));
        var crew = Crew();
        // Eight distinct names mean no crewman was named twice.
        Assert.Equal(8, crew.Select(c => c.name).Distinct().Count());
        Assert.All(crew, c => Assert.Contains(c.name, names));
        Assert.All(crew, c => Assert.Same(Room("Cabins"), c.room));
    }

    [Fact]
    public void EscapeAndContinueTogglePauseWhileTheSimulationHolds() {
        Load();
        var held = Player.game.time;
        // While paused, a one-second wait still returns the pause screen and leaves game.time
        // unchanged.
        Assert.Contains("Paused: Paused", Player.Do("wait 1"));
        Assert.Equal(held, Player.game.time);
        Assert.DoesNotContain("Paused", Player.Do("continue"));
        Assert.Equal((1.0, 1f), (Player.game.simulationSpeed, Time.timeScale));
        // esc toggles: the first press pauses and restores speed 0 and time scale 0.1, the second
        // resumes without the pause screen.
        Assert.Contains("Paused: Paused", Player.Do("esc"));
        Assert.Equal((0.0, 0.1f), (Player.game.simulationSpeed, Time.timeScale));
        Assert.DoesNotContain("Paused", Player.Do("esc"));
    }

    [Fact]
    public void CrankDragAndScrollSetTheThrottleInQuarters() {
        Load();
        var ship = Find<Ship>();
        Player.Do("drag 0 1");
        Assert.Equal(0.5, ship.throttle);
        Assert.Equal(90, Player.crank.handle.transform.localEulerAngles.z, 3);
        Player.Do("scroll -1");
        Assert.Equal(0.25, ship.throttle);
        // Steps past the range are held: 0.25 − 3 × 0.25 = −0.5 ends at 0, and 0 + 6 × 0.25 = 1.5
        // ends at 1.
        Player.Do("scroll -3");
        Assert.Equal(0, ship.throttle);
        Player.Do("scroll 6");
        Assert.Equal(1, ship.throttle);
        Assert.Equal(30, Player.crank.handle.transform.localEulerAngles.z, 3);
        // A drag argument that is not a number gets the command list back.
        Assert.StartsWith("commands:", Player.Do("drag 0 up"));
    }

    [Fact]
    public void ProgressGrowsWithTheThrottleUntilTheWinScreen() {
        Load();
        // The 0.25 checked below fits half throttle for one second over a full-throttle time of 2:
        // 0.5 × 1 / 2.
        Player.game.fullThrottleGameTime = 2;
        Player.Do("continue");
        Player.Do("drag 0 1");
        var start = Player.game.progress;
        var screen = Player.Do("wait 1");
        Assert.Equal(0.25, Player.game.progress - start, 2);
        Assert.Contains("Progress: " + Player.game.progress.ToString("0.000"), screen);
        // Two steps up from half reach full throttle, and by the same reckoning two seconds then
        // add 1 × 2 / 2 = 1, enough for the win screen.
        Player.Do("scroll 2");
        Assert.Contains("Win text: The ship is through the ice", Player.Do("wait 2"));
    }

    [Fact]
    public void StoppedShipIcesOverAndGetsStuck() {
        Load();
        var overlay = Find<IcingOverlayUI>().overlay;
        var screen = Player.Do("continue");
        Assert.Matches(@"Temperature: -\d\d°C", screen);
        var temp = Player.game.temp;
        // Four quarter steps down bring any throttle to 0.
        Player.Do("scroll -4");
        Player.Do("wait 0.5");
        Assert.True(overlay.color.a < 0.1f);
        // Half a second stopped left the overlay nearly clear; 15 seconds stopped end the voyage
        // stuck, with the overlay nearly opaque.
        screen = Player.Do("wait 15");
        Assert.Contains("Fail reason: The ship is stuck in ice", screen);
        Assert.Contains("Fail tip: Tip: avoid long stops, especially in cold weather", screen);
        Assert.True(overlay.color.a > 0.9f);
        Assert.NotEqual(temp, Player.game.temp);
        Assert.InRange(Player.game.temp, -60, -30);
    }

    [Fact]
    public void DrawingMoreThanIsLeftLeaksFasterUntilPowerRunsOut() {
        Load();
        var ship = Find<Ship>();
        var reactor = Find<ReactorUI>();
        var vignette = Find<ReactorOverlayUI>().overlayVignette;
        Player.Do("continue");
        Assert.Equal("slow leak", reactor.leakIcons[0].sprite.name);
        // click switches each room on and rclick lights it, as the caboose test also shows.
        foreach (var room in new[] { "cabins", "caboose", "heater", "medbay" }) {
            Player.Do("click " + room);
            Player.Do("rclick " + room);
        }
        Player.Do("wait 2");
        // The expected 17.2 reads as a base of 8, plus 2 for each of four rooms switched on and
        // 0.3 for each of their four lights.
        Assert.Equal(8 + 4 * 2 + 4 * 0.3, ship.consumption, 6);
        Assert.Equal(ship.powerLeakOverload, ship.powerLeak);
        Assert.Equal("fast leak", reactor.leakIcons[0].sprite.name);
        Assert.True(vignette.color.r > 0.8f && vignette.color.g < 0.2f);
        // Thirty more seconds at the overload leak drain the power to zero and fail the voyage.
        Assert.Contains("Fail reason: Power output reached zero", Player.Do("wait 30"));
    }

    [Fact]
    public void ClicksSwitchARoomAndItsLightAndTintItsPanel() {
        Load();
        var caboose = Room("Caboose");
        var panel = Find<CabooseUI>();
        Player.Do("continue");
        Assert.Equal(panel.offTint, panel.frame.color);
        Player.Do("click caboose");
        Player.Do("rclick caboose");
        Assert.True(caboose.on && caboose.lit);
        Assert.Equal(Color.white, panel.frame.color);
        // Lighting swaps the room's variants, lit one active and unlit one hidden; a second click
        // and rclick undo all three.
        Assert.True(caboose.litVariant.activeSelf && !caboose.unlitVariant.activeSelf);
        Player.Do("click caboose");
        Player.Do("rclick caboose");
        Assert.False(caboose.on || caboose.lit || caboose.litVariant.activeSelf);
        Assert.Equal(panel.offTint, panel.frame.color);
    }

    [Fact]
    public void ColdCoolsTheShipWhileTheHeaterAndTheCrewInItWarmIt() {
        Load();
        var ship = Find<Ship>();
        var heater = (Heater) Room("Heater");
        var thermometer = Find<ThermometerUI>();
        Player.Do("continue");
        Player.Do("wait 2");
        // Two seconds with the heater still off bring the heat below startHeat, and the trend
        // arrow stays unflipped while it falls.
        Assert.True(ship.heat < ship.startHeat);
        Assert.False(thermometer.trendArrow.flipY);
        foreach (var man in Crew().Take(2)) {
            // Each of the two is warped in and also given the heater as targetRoom, so where they
            // stand and where they head agree.
            man.WarpToRoom(heater);
            man.targetRoom = heater;
        }
        Player.Do("click heater");
        var cooled = ship.heat;
        Player.Do("wait 1");
        // The expected 1.125 reads as 1 plus 0.5 scaled by the share of crew inside, 2 of 8.
        Assert.Equal(1 + 0.5 * 2 / 8, heater.warmth);
        Assert.True(ship.heat > cooled && thermometer.trendArrow.flipY);
        Assert.Equal(thermometer.barGradient.Evaluate((float) ship.heat), thermometer.bar.color);
    }

    [Fact]
    public void HungryCrewmanWalksToTheCabooseAndAppearsAtItsDoor() {
        Load();
        var man = Crew()[0];
        var caboose = Room("Caboose");
        // Hunger 2 turns him toward the caboose within 0.6 seconds, and three more seconds get him
        // through the door.
        man.hunger = 2;
        Player.Do("continue");
        Player.Do("wait 0.6");
        Assert.Same(caboose, man.targetRoom);
        Assert.True(man.inTransition);
        Player.Do("wait 3");
        Assert.Same(caboose.transform, man.transform.parent);
        Assert.False(man.inTransition);
        Assert.Equal(1f, man.puppet.GetComponent<SpriteRenderer>().color.a);
        // Compared to zero decimal places, so he only needs to stand within rounding of doorX.
        Assert.Equal(caboose.doorX, caboose.WorldToFloorPoint(man.transform.position), 0);
    }

    [Fact]
    public void HungerGrowsAndTheCabooseCooksAndFeeds() {
        Load();
        var crew = Crew();
        var caboose = (Caboose) Room("Caboose");
        crew[0].WarpToRoom(caboose);
        crew[0].targetRoom = caboose;
        crew[0].hunger = 2;
        Player.Do("continue");
        // Warm and lit cabins keep the rest of the crew in them.
        Player.Do("click heater");
        Player.Do("rclick cabins");
        Player.Do("click caboose");
        var provision = caboose.provision;
        Player.Do("wait 2.1");
        Assert.Equal(1, crew[0].hunger);
        // Over 2.1 seconds provision changes by 2.1 × (0.3 − 0.5) = −0.42, checked to one decimal.
        Assert.Equal(provision + 2.1 * (0.3 - 0.5), caboose.provision, 1);
        Assert.Equal(-0.25f, crew[0].GetComponentInChildren<CrewmanUI>().foodBar.transform.localPosition.x, 3);
        // The fill bar sits at y = provision / 10 − 1, so a provision of 5 would put it at −0.5.
        Assert.Equal((float) (caboose.provision / 10 - 1), Find<CabooseUI>().fillBar.transform.localPosition.y, 3);
        Player.Do("wait 10.4");
        Assert.All(crew.Skip(1), man => Assert.Equal(1, man.hunger));
        // Hunger 3 with its timer at zero kills the crewman within a 0.02-second wait.
        crew[1].hunger = 3;
        crew[1].hungerTimer = 0;
        Assert.Contains(crew[1].name + " starved to death", Player.Do("wait 0.02"));
    }

    [Fact]
    public void DarkAndColdMakeCrewmenSickAndTheMedbayHealsThem() {
        Load();
        var man = Crew()[0];
        var medbay = (Medbay) Room("Medbay");
        man.maxSicknessChance = 0;
        man.accidentChance = 1;
        man.targetPointInRoom = -1.5f;
        Player.Do("continue");
        Assert.Matches(man.name + " (stumbled|tripped|hit a wall) in the dark and broke (a leg|an arm|a rib|a toe|his nose)", Player.Do("wait 0.02"));
        // Zeroed at once, so no second accident adds to the sickness of 1 checked next.
        man.accidentChance = 0;
        Assert.Equal(1, man.sickness);
        Assert.NotEqual(Animator.StringToHash("Loco"), man.puppet.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash);
        Player.Do("wait 1.1");
        // Raised for one short wait only, so the slot check after it sees a single worsening on
        // top of the injury: two of three slots shown.
        man.maxSicknessChance = 100;
        Assert.Contains(man.name + " is feeling worse", Player.Do("wait 0.02"));
        man.maxSicknessChance = 0;
        Assert.Equal(new[] { true, true, false }, man.GetComponentInChildren<CrewmanUI>().sicknessSlots.Select(s => s.enabled));
        man.WarpToRoom(medbay);
        man.targetRoom = medbay;
        Player.Do("click medbay");
        // In the switched-on medbay, each 3.1-second wait brings one step: first better, then
        // cured.
        Assert.Contains(man.name + " is feeling better", Player.Do("wait 3.1"));
        Assert.Contains(man.name + " is cured", Player.Do("wait 3.1"));
    }

    [Fact]
    public void DeathLeavesARagdollAndTheLastOneFailsTheVoyage() {
        Load();
        var crew = Crew();
        Player.Do("continue");
        crew[0].sickness = 3;
        var screen = Player.Do("wait 0.04");
        Assert.Contains(crew[0].name + " died of sickness", screen);
        Assert.Contains("Crew counter: Crew: 7/8", screen);
        // A dead crewman's object tests false, as destroyed objects do.
        Assert.False(crew[0]);
        Assert.Matches("Puppet in Cabins at .* ragdoll", Player.Do("look"));
        // Killing the remaining seven fails the voyage.
        foreach (var man in crew.Skip(1)) { man.sickness = 3; }
        screen = Player.Do("wait 0.04");
        Assert.Contains("Fail reason: All crew members are dead", screen);
        Assert.Contains("Fail tip: Tip: poor illumination may lead to injury", screen);
    }

    [Fact]
    public void ReportLinesFadeOverFiveSecondsAndGo() {
        Load();
        Player.Do("continue");
        Find<UIMediator>().Report("Ice ahead");
        // The line starts at full alpha; 2.52 seconds in, the pattern accepts 0.40 to 0.59, and by
        // 5.12 seconds it is gone.
        Assert.Contains("Report(Clone): Ice ahead (alpha 1.00)", Player.Do("wait 0.02"));
        Assert.Matches(@"Ice ahead \(alpha 0\.[45]\d\)", Player.Do("wait 2.5"));
        Assert.DoesNotContain("Ice ahead", Player.Do("wait 2.6"));
    }

    [Fact]
    public void RestartLoadsAFreshPausedVoyage() {
        Load();
        Player.game.fullThrottleGameTime = 0.5;
        Player.Do("continue");
        // Killing one crewman first lets the 8/8 after restart show the crew was rebuilt.
        Crew()[0].sickness = 3;
        Assert.Contains("Win text", Player.Do("wait 1"));
        var old = Player.game;
        var screen = Player.Do("restart");
        Assert.NotSame(old, Player.game);
        Assert.Contains("Paused: Paused", screen);
        Assert.Contains("Crew counter: Crew: 8/8", screen);
        Assert.Equal(8, Crew().Length);
        Assert.InRange(Find<Ship>().power, 9.99, 10);
    }

    [Fact]
    public void ShipEffectsFollowTheEasedThrottle() {
        Load();
        var ship = Find<Ship>();
        var bubbles = Find<BubbleFX>().GetComponent<ParticleSystem>();
        var rays = Find<GodsRaysFX>().GetComponent<ParticleSystem>();
        var engine = Find<EngineSFX>().GetComponent<AudioSource>();
        var sea = Find<SeaSFX>().GetComponent<AudioSource>();
        var screw = Find<ScrewRotor>().transform;
        Player.Do("continue");
        // Taken before the wait so the checks below can see the screw turn and the engine pan
        // move.
        var turned = screw.localEulerAngles.x;
        var pan = engine.panStereo;
        Player.Do("wait 0.5");
        Assert.Equal((5f, 10f, 1f), (bubbles.main.startSpeedMultiplier, bubbles.emission.rateOverTimeMultiplier, rays.main.simulationSpeed));
        Assert.Equal((0.4f, 1.6f, 0.7f), (engine.volume, engine.pitch, sea.volume));
        Assert.NotEqual(turned, screw.localEulerAngles.x);
        Assert.NotEqual(pan, engine.panStereo);
        Player.Do("scroll -4");
        Player.Do("wait 0.02");
        // Right after a full stop the eased visualThrottle still lies between 0.5 and 0.99; three
        // seconds later the effects sit at their stopped values.
        Assert.InRange(ship.visualThrottle, 0.5f, 0.99f);
        Player.Do("wait 3");
        Assert.Equal(0, bubbles.main.startSpeedMultiplier, 3);
        Assert.Equal(0.1f, rays.main.simulationSpeed, 3);
        Assert.Equal(0, engine.volume + sea.volume, 2);
        Assert.Equal(1, engine.pitch, 2);
        turned = screw.localEulerAngles.x;
        Player.Do("wait 1");
        // A stopped screw keeps its angle over a further second.
        Assert.Equal(turned, screw.localEulerAngles.x, 2);
    }

    [Fact]
    public void IceGrowsWhileStoppedAndShattersLouderTheLongerItGrew() {
        Load();
        var ice = Player.ice;
        // Setting both delays to one value removes any random pick between them.
        Player.game.minIcingDelay = Player.game.maxIcingDelay = 30;
        Player.Do("continue");
        Player.Do("scroll -4");
        Player.Do("wait 0.02");
        Assert.True(ice.growthSource.isPlaying);
        Assert.Equal(1f, ice.GetComponent<Animator>().Parameters["GrowthSpeed"]);
        Player.Do("wait 2");
        Player.Do("scroll 4");
        Player.Do("wait 0.02");
        Assert.True(ice.shatterSource.isPlaying && !ice.growthSource.isPlaying);
        // Two seconds of growth shatter at volume 0.24 and pitch 1.5; six seconds give the louder,
        // lower 0.6 and 1.4 checked below.
        Assert.Equal(0.24f, ice.shatterSource.volume, 2);
        Assert.Equal(1.5f, ice.shatterSource.pitch);
        Player.Do("scroll -4");
        Player.Do("wait 6");
        Player.Do("scroll 4");
        Player.Do("wait 0.02");
        Assert.Equal((0.6f, 1.4f), (ice.shatterSource.volume, ice.shatterSource.pitch));
    }
}
