/*
 * Tests game rules through the GameTests helpers. Load sets up a game, and Player.Do drives it
 * with text commands such as continue, wait, click, rclick and drag. Fields are set directly to
 * force a situation before time is advanced. Spinner and CrewNamer are tested on their own.
 * Parallel runs are turned off for the assembly because these tests share static state such as
 * Unity's random seed, Time.timeScale and the crew-name pool.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static GameTests;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SpinnerTests {
    [Fact]
    public void PicksOneOptionPerGroupAndResolvesNestedGroups() {
        // Seeding makes the 40 spins repeatable. {a|b} gives two choices and {c|{d|e}} gives
        // three, so all 2 × 3 = 6 results are expected to appear.
        UnityEngine.Random.InitState(3);
        var seen = Enumerable.Range(0, 40).Select(_ => Spinner.Spin("{a|b} and {c|{d|e}}")).Distinct().ToList();
        Assert.All(seen, s => Assert.Matches("^[ab] and [cde]$", s));
        Assert.Equal(6, seen.Count);
    }

    [Fact]
    public void LeavesTextWithACloseBeforeTheFirstOpenAndRejectsUnbalancedBraces() {
        // With a close brace before the first open, the text comes back unchanged. An open brace
        // that is never closed throws FormatException.
        Assert.Equal("a} {b|c}", Spinner.Spin("a} {b|c}"));
        Assert.Throws<FormatException>(() => Spinner.Spin("{a|{b}"));
    }
}

public class CrewNamerTests {
    [Fact]
    public void UsesEveryNameOnceBeforeAnyRepeats() {
        var list = new TextAsset("Ada\nBo\nCy\n");
        var names = new[] { "Ada", "Bo", "Cy" };
        string first;
        // Names left in the shared pool by earlier crews come first.
        while (!names.Contains(first = CrewNamer.BorrowName(list))) { }
        var borrowed = new[] { first, CrewNamer.BorrowName(list), CrewNamer.BorrowName(list) };
        Assert.Equal(names, borrowed.OrderBy(n => n));
    }
}

/// <summary>The rules that the game's features rest on.</summary>
public class GameRuleTests {
    [Theory]
    [InlineData(0.05, 7.0, "Tip: low heat levels prompt sickness")]
    [InlineData(0.5, 0.05, "Tip: men tend to starve without food")]
    [InlineData(0.5, 7.0, "Tip: poor illumination may lead to injury")]
    public void LastDeathGivesTheTipOfTheLikeliestCause(double heat, double provision, string tip) {
        // Each row makes one cause the likeliest: very low heat, almost no provision, or neither,
        // which gives the illumination tip. All crew die, and a single 0.04 wait lets the failure
        // report print.
        Load();
        Player.Do("continue");
        Find<Ship>().heat = heat;
        ((Caboose) Room("Caboose")).provision = provision;
        foreach (var man in Crew()) { man.Die("froze"); }
        Assert.Contains("Fail tip: " + tip, Player.Do("wait 0.04"));
    }

    [Fact]
    public void ConsumptionEqualToPowerStaysNormal() {
        Load();
        var ship = Find<Ship>();
        Player.Do("continue");
        // Power exactly equal to consumption keeps the normal leak; 0.01 below it switches to the
        // overload leak.
        ship.power = ship.engineConsumption;
        Player.Do("wait 0.02");
        Assert.Equal(ship.powerLeakNormal, ship.powerLeak);
        ship.power = ship.engineConsumption - 0.01;
        Player.Do("wait 0.02");
        Assert.Equal(ship.powerLeakOverload, ship.powerLeak);
    }

    [Fact]
    public void CrewmanChoosesTheRoomHeNeedsMost() {
        Load();
        var man = Crew()[0];
        var ship = Find<Ship>();
        // Zero accident and sickness chances keep random events from changing his state during the
        // test.
        man.accidentChance = man.maxSicknessChance = 0;
        Player.Do("continue");
        // Far from the door, so that he walks instead of leaving.
        man.transform.position = Room("Cabins").FloorToWorldPoint(-1.5f);
        // Resets his target to the cabins and zeroes thinkTimer, so the next 0.02 wait forces a
        // fresh decision under the given hunger and heat.
        Func<int, double, Room> choose = (hunger, heat) => {
            man.hunger = hunger;
            ship.heat = heat;
            man.targetRoom = Room("Cabins");
            man.thinkTimer = 0;
            Player.Do("wait 0.02");
            return man.targetRoom;
        };
        Player.Do("rclick caboose");
        Player.Do("rclick heater");
        // After both right-clicks, hunger 2 sends him to the caboose. Once the caboose is
        // right-clicked again, the same hunger sends him to the heater. With no hunger, heat 0.85
        // keeps him in the cabins while heat 0.6 sends him to the heater.
        Assert.Same(Room("Caboose"), choose(2, 0));
        Player.Do("rclick caboose");
        Assert.Same(Room("Heater"), choose(2, 0));
        Assert.Same(Room("Cabins"), choose(0, 0.85));
        Assert.Same(Room("Heater"), choose(0, 0.6));
    }

    [Fact]
    public void PartialMealsAddUpToAFullUnit() {
        Load();
        var man = Crew()[0];
        man.hunger = 2;
        // Only 0.6 is eaten, less than one unit, so hunger stays at 2. The second 0.6 brings
        // progress to 1.2, which takes hunger to 1 and leaves progress at 0.
        Assert.Equal(0.6, man.Feed(0.6));
        Assert.Equal(2, man.hunger);
        man.Feed(0.6);
        Assert.Equal((1, 0.0), (man.hunger, man.mealProgress));
    }

    [Fact]
    public void MedbaySwitchedOffResetsItsTimerButKeepsItsPatient() {
        Load();
        var man = Crew()[0];
        var medbay = (Medbay) Room("Medbay");
        man.accidentChance = man.maxSicknessChance = 0;
        Player.Do("continue");
        man.WarpToRoom(medbay);
        man.targetRoom = medbay;
        man.sickness = 1;
        // The first click switches the medbay on, and after one second its timer is below 2.1. The
        // second click switches it off, resetting the timer to healTime while the patient stays.
        Player.Do("click medbay");
        Player.Do("wait 1");
        Assert.Same(man, medbay.patient);
        Assert.True(medbay.healTimer < 2.1);
        Player.Do("click medbay");
        Assert.Same(man, medbay.patient);
        Assert.Equal(medbay.healTime, medbay.healTimer);
    }

    [Fact]
    public void BulletTimeHoldsUntilTheLastOneIsDisabled() {
        Load();
        var second = new GameObject("Second").AddComponent<BulletTime>();
        Player.Do("continue");
        // With a second BulletTime added, continue stops the simulation and Unity time runs at
        // 0.1. Disabling the second one restores both to 1.
        Assert.Equal((0.0, 0.1f), (Player.game.simulationSpeed, Time.timeScale));
        second.enabled = false;
        Assert.Equal((1.0, 1f), (Player.game.simulationSpeed, Time.timeScale));
    }

    [Fact]
    public void CrankSnapsToQuartersAndIgnoresOutOfRangeAnglesAndOtherButtons() {
        Load();
        var ship = Find<Ship>();
        // This drag lands on the quarter step 0.75; the two later drags and the right-button drag
        // must leave it there.
        Player.Do("drag 0.36 1");
        Assert.Equal(0.75, ship.throttle);
        Player.Do("drag 1 0");
        Player.Do("drag -1 0.1");
        Player.crank.OnDrag(new PointerEventData { button = PointerEventData.InputButton.Right, position = new Vector2(0, 1) });
        Assert.Equal(0.75, ship.throttle);
    }
}
