using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SpinnerTests {
    [Fact]
    public void PicksOneOptionPerGroupAndResolvesNestedGroups() {
        UnityEngine.Random.InitState(3);
        var seen = Enumerable.Range(0, 40).Select(_ => Spinner.Spin("{a|b} and {c|{d|e}}")).Distinct().ToList();
        Assert.All(seen, s => Assert.Matches("^[ab] and [cde]$", s));
        Assert.Equal(6, seen.Count);
    }

    [Fact]
    public void LeavesTextWithACloseBeforeTheFirstOpenAndRejectsUnbalancedBraces() {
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
