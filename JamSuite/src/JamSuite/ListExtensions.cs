using System.Collections.Generic;

namespace JamSuite {
    public static class ListExtensions {
        /// <summary>
        /// Order is not kept: the last element fills the gap.
        /// </summary>
        public static void SwapRemoveAt<T>(this IList<T> list, int index) {
            list[index] = list[list.Count-1];
            list.RemoveAt(list.Count-1);
        }

        public static T RemoveLast<T>(this IList<T> list) {
            var last = list[list.Count-1];
            list.RemoveAt(list.Count-1);
            return last;
        }

        /// <summary>
        /// A random element, picked with UnityEngine.Random.
        /// </summary>
        public static T Roll<T>(this IList<T> list) {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
