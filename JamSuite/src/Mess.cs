/*
 * Registers MonoBehaviours under each interface they implement that derives from IHandler, not
 * counting IHandler itself, and runs callbacks over all objects registered for one interface. Add
 * and Remove look up a per-type array of per-interface lists, which is built on first use and
 * cached in byType. The per-interface lists live in byInterface, and Cache<T> holds the same list
 * instance for T. Each visit locks the list, so adds and removes made by callbacks wait until the
 * visit ends. An exception from a callback is logged with the item as context and does not stop
 * the visit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Debug = UnityEngine.Debug;

public static partial class Mess {
    static Dictionary<Type, MessInternal.BehaviourList> byInterface = new Dictionary<Type, MessInternal.BehaviourList>();
    static readonly Type baseInterfaceType = typeof(IHandler);
    static readonly Dictionary<Type, MessInternal.BehaviourList[]> byType = new Dictionary<Type, MessInternal.BehaviourList[]>();

    /// <summary>
    /// The static field is set on first use of Cache&lt;T&gt;, so Visit&lt;T&gt; skips the
    /// dictionary lookup after that.
    /// </summary>
    class Cache<T> {
        public static readonly MessInternal.BehaviourList list = GetListByInterface(typeof(T));
    }

    static MessInternal.BehaviourList GetListByInterface(Type interfaceType) {
        MessInternal.BehaviourList list;

        if (!byInterface.TryGetValue(interfaceType, out list)) {
            list = new MessInternal.BehaviourList();
            byInterface.Add(interfaceType, list);
        }

        return list;
    }

    static IEnumerable<Type> GetInterfaces(Type type) {
        // A behaviour implementing IFoo, where IFoo extends IHandler, is listed under IFoo only.
        return type.GetInterfaces().Where(i => baseInterfaceType.IsAssignableFrom(i) && i != baseInterfaceType);
    }

    static MessInternal.BehaviourList[] GetListsByType(Type type) {
        MessInternal.BehaviourList[] lists;

        if (!byType.TryGetValue(type, out lists)) {
            lists = GetInterfaces(type).Select(GetListByInterface).ToArray();
            byType.Add(type, lists);
        }

        return lists;
    }

    /// <summary>
    /// Moves the last element into the hole, so removal is constant time and order is lost:
    /// removing a from [a,b,c] leaves [c,b].
    /// </summary>
    public static bool SwapRemove<T>(this IList<T> list, T item) {
        var i = list.IndexOf(item); if (i == -1) { return false; }
        list[i] = list[list.Count-1];
        list.RemoveAt(list.Count-1);
        return true;
    }

    /// <summary>
    /// BehaviourList.Add does not check for duplicates, so adding one behaviour twice lists it
    /// twice.
    /// </summary>
    public static void Add(UnityEngine.MonoBehaviour behaviour) {
        foreach (var list in GetListsByType(behaviour.GetType())) {
            list.Add(behaviour);
        }
    }

    public static void Remove(UnityEngine.MonoBehaviour behaviour) {
        foreach (var list in GetListsByType(behaviour.GetType())) {
            list.Remove(behaviour);
        }
    }

    /// <summary>
    /// Joins the elements with the separator and returns an empty string for an empty sequence.
    /// </summary>
    static string ToString<T>(this IEnumerable<T> seq, string separator) {
        var e = seq.GetEnumerator();
        if (!e.MoveNext()) { return string.Empty; }
        var sb = new StringBuilder().Append(e.Current);
        while (e.MoveNext()) {
            sb.Append(separator).Append(e.Current);
        }
        return sb.ToString();
    }

    public static string Dump() {
        var sb = new StringBuilder("Structure:");

        foreach (var kv in byType) {
            sb.AppendFormat("\n  {0} : {1}"
                          , kv.Key.Name
                          , GetInterfaces(kv.Key).Select(i => i.Name).ToString(", ")
                            );
        }

        sb.Append("\n\nCount:");
        foreach (var kv in byInterface) {
            // {1,3} right-aligns the count in three characters.
            sb.AppendFormat("\n  {1,3}  {0}", kv.Key.Name, kv.Value.Count);
        }

        return sb.Append("\n").ToString();
    }

    public static int Visit<T>(Action<T> fun) where T : class {
        var list = Cache<T>.list;
        // Adds and removes are queued while the list is locked, so items stays fixed during the
        // loop. Objects removed by a callback are still visited, and the return value counts every
        // visited item, including those whose callback threw.
        var n = list.Count;
        list.Lock();

            for (var i = 0; i < n; i++) {
                var item = list[i];
                try {
                    fun((T) item);
                } catch (Exception e) {
                    Debug.LogException(e, (UnityEngine.Object) item);
                }
            }

        list.Unlock();
        return n;
    }

    /// <summary>
    /// Works like Visit&lt;T&gt;, but for an interface known only at runtime; it reaches the same
    /// list instance.
    /// </summary>
    public static int Visit(Type interfaceType, Action<object> fun) {
        var list = GetListByInterface(interfaceType);
        var n = list.Count;
        list.Lock();

            for (var i = 0; i < n; i++) {
                var item = list[i];
                try {
                    fun(item);
                } catch (Exception e) {
                    Debug.LogException(e, (UnityEngine.Object) item);
                }
            }

        list.Unlock();
        return n;
    }

    public static int VisitInRange<T>(UnityEngine.Vector3 point, float range, Action<T> fun) where T : class {
        // Comparing squared distances avoids a square root. A range of 2 accepts items whose
        // squared distance is at most 4.
        var range2 = range*range;
        var list = Cache<T>.list;
        var done = 0;
        list.Lock();

            for (int i = 0, n = list.Count; i < n; i++) {
                var item = list[i];
                if ((((UnityEngine.MonoBehaviour) item).transform.position - point).sqrMagnitude > range2) { continue; }

                try {
                    fun((T) item);
                } catch (Exception e) {
                    Debug.LogException(e, (UnityEngine.Object) item);
                }

                // Counts every item in range, including one whose callback threw.
                done += 1;
            }

        list.Unlock();
        return done;
    }
}
