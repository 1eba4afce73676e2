/*
 * Simulates power and heat each fixed step, with dt scaled by game.simulationSpeed. Consumption is
 * throttle times engineConsumption plus each on room's consumption and lightConsumption per lit
 * room; power leaks at powerLeakOverload when consumption exceeds remaining power, else at
 * powerLeakNormal. Heat drifts by heatTrend and stays within 0 to 1. Mathd supplies
 * double-precision clamp and interpolation helpers.
 */
using UnityEngine; 

public class Ship : GameBehaviour {
    [Header("Readouts")]
    public double power;
    public double consumption;
    public double powerLeak;

    public double heat;
    public double heatTrend;
    public float visualThrottle;

    [Header("Settings")]
    public double startPower = 10;
    public double powerLeakNormal = 0.1;
    public double powerLeakOverload = 0.4;
    public double engineConsumption = 8;
    public double lightConsumption = 0.3;
    public double startHeat = 0.8;
    public double heatTransferRate = 0.06666666666666667;
    public float visualAcceleration = 4;
    [Header("Inputs")]
    [Range(0,1)]
    public double throttle = 1;

    void Awake() {
        ship = this;
    }

    void OnEnable() {
        game.progress = 0;
        power = startPower;
        heat = startHeat;
        visualThrottle = (float)throttle;
    }

    void FixedUpdate() {
        var dt = Time.fixedDeltaTime * game.simulationSpeed;
        consumption = throttle * engineConsumption;
        foreach(var r in rooms) {
            if (r.on) consumption += r.consumption;
            if (r.lit) consumption += lightConsumption;
        }
        // Example: throttle 1 with two on rooms of consumption 2 gives 12, above power 10, so the
        // leak is 0.4 per second.
        powerLeak = consumption > power ? powerLeakOverload : powerLeakNormal;
        power -= powerLeak * dt;

        heatTrend = game.relativeTemp - 1 + heater.warmth;
        heat = Mathd.Clamp01(heat + heatTrend * heatTransferRate * dt);

        // The current step still finishes; later steps stop once the game is won or lost.
        if (game.isWin || game.isFail) this.enabled = false;
        visualThrottle = Mathf.Lerp(visualThrottle, (float)throttle, visualAcceleration * Time.fixedUnscaledDeltaTime);
    }
}
public static class Mathd {
    public static double Clamp01(double a) {
        return System.Math.Max(0, System.Math.Min(a, 1));
    }

    public static double Lerp(double a, double b, double t) {
        return a * (1-t) + (b*t);
    }

    public static double InverseLerp(double a, double b, double value) {
        return (value - a) / (b - a);
    }
}
