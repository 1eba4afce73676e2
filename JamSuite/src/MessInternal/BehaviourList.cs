/*
 * Keeps an unordered list of objects whose changes can be put off. While the lock count is above
 * zero, Add and Remove queue into toAdd and toRemove and leave items alone, so an index loop over
 * items stays valid. Locks nest, and only the outermost Unlock applies the queued removals and
 * then the queued adds.
 */
using System;
using System.Collections.Generic;

namespace MessInternal {
    class BehaviourList {
        /// <summary>
        /// The nesting depth of Lock calls.
        /// </summary>
        int lockCount;

        List<object>
            items = new List<object>(),
            toAdd = new List<object>(),
            toRemove = new List<object>();

        public int Count { get { return items.Count; } }
        public object this[int i] { get { return items[i]; } }

        /// <summary>
        /// Returns true only when the item is added at once.
        /// </summary>
        public bool Add(object item) {
            if (lockCount > 0) {
                toAdd.Add(item);
                return false;
            }
            else {
                items.Add(item);
                return true;
            }
        }

        public bool Remove(object item) {
            // Within a lock, a removal first cancels a pending add of the item, so something added
            // and removed within one lock is not added once the lock ends.
            if (lockCount > 0 && toAdd.Remove(item)) { return false; }
            // An item that is neither present nor pending is ignored, and nothing is queued.
            var i = items.IndexOf(item); if (i == -1) { return false; }

            if (lockCount > 0) {
                toRemove.Add(item);
                return false;
            }
            else {
                SwapRemoveAt(items, i);
                return true;
            }
        }

        public int Lock() {
            return ++lockCount;
        }

        public int Unlock() {
            // A nested Unlock returns without applying anything.
            if (--lockCount > 0) { return lockCount; }
            
            if (toRemove.Count > 0) {
                // After a removal, i stays put because the last element was swapped into slot i
                // and must be checked too. With items [a,b,c] and toRemove [a], the list becomes
                // [c,b] and c is checked next.
                for (int i = 0, n = items.Count; i < n; ) {
                    var item = items[i];
                    var removed = false;

                    for (int j = 0, M = toRemove.Count; j < M; j++) {
                        if (item != toRemove[j]) { continue; }

                        SwapRemoveAt(items, i);
                        // Dropping the matched entry means each queued entry removes one
                        // occurrence.
                        SwapRemoveAt(toRemove, j);
                        n -= 1;
                        removed = true;
                        break;
                    }

                    if (!removed) { i += 1; }
                }

                toRemove.Clear();
            }

            // Adds are applied after removals, so a queued add is not removed in the same flush.
            if (toAdd.Count > 0) {
                for (int i = 0, n = toAdd.Count; i < n; i++) {
                    items.Add(toAdd[i]);
                }
                toAdd.Clear();
            }

            return lockCount;
        }

        static void SwapRemoveAt(List<object> list, int index) {
            var lastIndex = list.Count-1;
            list[index] = list[lastIndex];
            list.RemoveAt(lastIndex);
        }
    }
}
