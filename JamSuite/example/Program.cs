// Mess's example: behaviours on objects at different positions, registered under a handler
// interface, and what each call returns. Runs on the engine stand-in in stubs/.
using System;
using UnityEngine;

/// <summary>
/// Deriving from Mess.IHandler is what lets Mess register a Buoy under IPing.
/// </summary>
interface IPing : Mess.IHandler {
    void Ping();
}

class Buoy : MonoBehaviour, IPing {
    public void Ping() {
        // Only the object named Broken throws, so one of the three registered buoys fails inside
        // each Visit that pings.
        if (name == "Broken") { throw new InvalidOperationException("no signal"); }
        Console.WriteLine("  ping from " + name);
    }
}

static class Program {
    static Buoy Place(string name, float x) {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0);
        return go.AddComponent<Buoy>();
    }

    static void Main() {
        var near = Place("Near", 1);
        var far = Place("Far", 10);
        var broken = Place("Broken", 3);
        // Stray is placed but never passed to Mess.Add, so it is the object that is later removed
        // without having been added.
        var stray = Place("Stray", 0);
        Mess.Add(near);
        Mess.Add(far);
        Mess.Add(broken);

        Console.WriteLine("Visit<IPing> (Broken throws, is logged, and the rest still run):");
        Console.WriteLine("  called " + Mess.Visit<IPing>(p => p.Ping()));
        Console.WriteLine("Visit(typeof(IPing)):");
        // The cast holds because every handler registered here is a Buoy.
        Console.WriteLine("  called " + Mess.Visit(typeof(IPing), p => Console.WriteLine("  visited " + ((Buoy) p).name)));
        Console.WriteLine("VisitInRange<IPing> within 5 of the origin:");
        // By x position, Near (1) and Broken (3) lie within 5 of the origin and Far (10) does not;
        // Stray (0) lies within it but was never added.
        Console.WriteLine("  called " + Mess.VisitInRange<IPing>(new Vector3(0, 0), 5, p => Console.WriteLine("  in range " + ((Buoy) p).name)));
        Mess.Remove(broken);
        Console.WriteLine("after Remove(Broken), Visit<IPing> calls " + Mess.Visit<IPing>(p => { }));
        Mess.Remove(stray);
        Console.WriteLine("after Remove(Stray), which was never added, Visit<IPing> calls " + Mess.Visit<IPing>(p => { }));
        Console.Write(Mess.Dump());
    }
}
