/*
 * Return copies of a Unity color or vector with one component replaced; both are structs, so the
 * caller's value is unchanged.
 */
using UnityEngine;

namespace JamSuite {
    public static class UnityExtensions {
        public static Color WithA(this Color color, float a) {
            color.a = a;
            return color;
        }

        public static Vector3 WithY(this Vector3 vector, float y) {
            vector.y = y;
            return vector;
        }
    }
}
