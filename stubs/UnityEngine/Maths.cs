// Plain stand-in for the Unity engine, written from this project's calls: vectors, colours, rays,
// planes, curves, gradients and the Mathf functions the scripts use.
using System;
using System.Linq;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 right { get { return new Vector3(1, 0); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        public float sqrMagnitude { get { return Dot(this, this); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }

        public static Color Lerp(Color a, Color b, float t) {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() { return string.Format("rgba({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
    }

    public struct Color32 {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Ray {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct Plane {
        Vector3 normal;
        float distance;

        /// <summary>
        /// Unlike Unity, which normalizes inNormal, this stub stores it as given; Raycast's enter
        /// distance comes out the same, since the normal's length scales its numerator and
        /// denominator alike.
        /// </summary>
        public Plane(Vector3 inNormal, Vector3 inPoint) {
            normal = inNormal;
            distance = -Vector3.Dot(inNormal, inPoint);
        }

        /// <summary>False when the ray runs parallel to the plane or points away from it.</summary>
        public bool Raycast(Ray ray, out float enter) {
            var along = Vector3.Dot(ray.direction, normal);
            enter = Mathf.Approximately(along, 0) ? 0 : -(Vector3.Dot(ray.origin, normal) + distance) / along;
            return enter > 0;
        }
    }

    public struct Bounds {
        public Vector3 size;
    }

    public static class Mathf {
        public const float Rad2Deg = (float) (180 / Math.PI);

        // A fixed shuffle of 0..255 picks each lattice point's gradient.
        static readonly int[] lattice = Enumerable.Range(0, 256).OrderBy(i => (i * 7919 + 104729) % 257).ToArray();

        /// <summary>Smooth 2-D gradient noise, about 0..1, 0.5 at every lattice point.</summary>
        public static float PerlinNoise(float x, float y) {
            int xi = (int) Math.Floor(x), yi = (int) Math.Floor(y);
            float xf = x - xi, yf = y - yi;
            float u = Fade(xf), v = Fade(yf);
            var bottom = Lerp(Gradient(xi, yi, xf, yf), Gradient(xi + 1, yi, xf - 1, yf), u);
            var top = Lerp(Gradient(xi, yi + 1, xf, yf - 1), Gradient(xi + 1, yi + 1, xf - 1, yf - 1), u);
            return 0.5f + 0.5f * Lerp(bottom, top, v);
        }

        static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }

        static float Gradient(int x, int y, float dx, float dy) {
            var h = lattice[(lattice[x & 255] + y) & 255];
            return ((h & 1) == 0 ? dx : -dx) + ((h & 2) == 0 ? dy : -dy);
        }

        public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float InverseLerp(float a, float b, float value) { return a == b ? 0 : Clamp01((value - a) / (b - a)); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Atan2(float y, float x) { return (float) Math.Atan2(y, x); }
        /// <summary>Halves go to the even number.</summary>
        public static float Round(float f) { return (float) Math.Round(f); }

        public static float MoveTowards(float current, float target, float maxDelta) {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }

        public static bool Approximately(float a, float b) {
            return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }
    }

    /// <summary>A curve between two keys, straight or eased; it holds the end values outside them.</summary>
    public class AnimationCurve {
        float timeStart, valueStart, timeEnd, valueEnd;
        bool eased;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
            return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) {
            var curve = Linear(timeStart, valueStart, timeEnd, valueEnd);
            curve.eased = true;
            return curve;
        }

        public float Evaluate(float time) {
            var t = Mathf.InverseLerp(timeStart, timeEnd, time);
            if (eased) { t = t * t * (3 - 2 * t); }
            return valueStart + (valueEnd - valueStart) * t;
        }
    }

    public struct GradientColorKey {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public class Gradient {
        public GradientColorKey[] colorKeys;

        /// <summary>
        /// Alpha is blended from each colour key's own a value, as this stub has no alpha keys;
        /// Unity's Gradient ignores the colour keys' alpha and takes it from separate alpha keys.
        /// </summary>
        public Color Evaluate(float time) {
            for (var i = 1; i < colorKeys.Length; i++) {
                if (time < colorKeys[i].time) {
                    return Color.Lerp(colorKeys[i - 1].color, colorKeys[i].color, Mathf.InverseLerp(colorKeys[i - 1].time, colorKeys[i].time, time));
                }
            }
            return colorKeys[colorKeys.Length - 1].color;
        }
    }
}
