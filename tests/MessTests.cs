/*
 * Exercises Mess, a shared registry that files each added MonoBehaviour under every Mess.IHandler
 * interface it implements and lets callers visit the objects filed under an interface. Visit and
 * VisitInRange return how many handlers were called. Edits made during a visit are held until the
 * outermost visit ends. A throwing handler is written to Console.Error without stopping the rest,
 * and Dump prints each type with a count for each interface. Because the registry outlives each
 * test, tests that check counts remove what they added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Each test registers under interfaces of its own, since Mess's registry is shared.
public interface IRing : Mess.IHandler { void Ring(); }
public interface IGlow : Mess.IHandler { }
public interface IStep : Mess.IHandler { }
public interface ICrack : Mess.IHandler { }
public interface IFloat : Mess.IHandler { }
public interface IDumpA : Mess.IHandler { }
public interface IDumpB : Mess.IHandler { }

public class Bell : MonoBehaviour, IRing, IGlow {
    public int rings;
    public void Ring() { rings++; }
}
public class Step : MonoBehaviour, IStep { }
public class Crack : MonoBehaviour, ICrack { }
public class Float : MonoBehaviour, IFloat { }
public class Dumped : MonoBehaviour, IDumpA, IDumpB { }

public class MessTests {
    /// <summary>
    /// Builds a fresh GameObject named after T, placed at (x, 0) so range tests can set distances,
    /// and returns the added component.
    /// </summary>
    static T Make<T>(float x = 0) where T : MonoBehaviour, new() {
        var go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, 0);
        return go.AddComponent<T>();
    }

    [Fact]
    public void RegistersUnderEachHandlerInterfaceAndVisitsEachOnce() {
        var a = Make<Bell>();
        var b = Make<Bell>();
        Mess.Add(a);
        Mess.Add(b);
        // Removing a component that was never added leaves the count at two.
        Mess.Remove(Make<Bell>());
        Assert.Equal(2, Mess.Visit<IRing>(r => r.Ring()));
        // Bell also implements IGlow, so the same two objects are filed under a second key; the
        // Type overload needs the cast back to Bell.
        Assert.Equal(2, Mess.Visit(typeof(IGlow), g => ((Bell) g).Ring()));
        Assert.Equal((2, 2), (a.rings, b.rings));
        Mess.Remove(a);
        Mess.Remove(b);
        Assert.Equal(0, Mess.Visit<IRing>(r => r.Ring()));
    }

    [Fact]
    public void EditsDuringAVisitWaitForTheOutermostVisitToEnd() {
        var a = Make<Step>();
        var b = Make<Step>();
        var c = Make<Step>();
        Mess.Add(a);
        var inner = -1;
        // Trace: a is visited, and inside it b and c are added while c and a are removed. The
        // inner count still sees only a, giving 1. Once the outer visit ends the held edits apply,
        // leaving only b.
        Mess.Visit<IStep>(_ => {
            Mess.Visit<IStep>(__ => {
                Mess.Add(b);
                Mess.Add(c);
                Mess.Remove(c);
                Mess.Remove(a);
            });
            inner = Mess.Visit<IStep>(__ => { });
        });
        Assert.Equal(1, inner);
        var visited = new List<object>();
        Mess.Visit<IStep>(visited.Add);
        Assert.Equal(new object[] { b }, visited);
        Mess.Remove(b);
    }

    [Fact]
    public void AThrowingHandlerIsLoggedAndTheRestAreVisited() {
        Mess.Add(Make<Crack>());
        Mess.Add(Make<Crack>());
        var log = new StringWriter();
        var stderr = Console.Error;
        // Console.Error is swapped for a StringWriter so the logged message can be checked, and
        // the finally block restores it even when the assertion fails.
        Console.SetError(log);
        var calls = 0;
        try {
            Assert.Equal(2, Mess.Visit<ICrack>(_ => { calls++; throw new InvalidOperationException("cracked"); }));
        } finally {
            Console.SetError(stderr);
        }
        Assert.Equal(2, calls);
        Assert.Contains("cracked", log.ToString());
    }

    [Fact]
    public void VisitInRangeTakesTheBoundaryAndLeavesWhatIsBeyond() {
        var edge = Make<Float>(3);
        Mess.Add(edge);
        Mess.Add(Make<Float>(3.01f));
        var visited = new List<object>();
        // A distance of exactly 3 from the origin is in range; 3.01 is not.
        Assert.Equal(1, Mess.VisitInRange<IFloat>(new Vector3(0, 0), 3, visited.Add));
        Assert.Same(edge, visited.Single());
    }

    [Fact]
    public void DumpListsEachTypeAndCount() {
        Mess.Add(Make<Dumped>());
        var dump = Mess.Dump();
        // Each type line lists its handler interfaces after a colon, and each interface then gets
        // its own count line.
        Assert.Contains("\n  Dumped : IDumpA, IDumpB", dump);
        Assert.Contains("\n    1  IDumpA", dump);
        Assert.Contains("\n    1  IDumpB", dump);
    }
}
