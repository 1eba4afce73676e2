/*
 * Bit-flag values: Manual is zero, and AnyUpdate combines the editor and runtime update bits.
 */
namespace JamSuite.Generative {
    public enum HierarchyRebuildMode {
        Manual = 0,

        Awake = 1,

        EditorUpdate = 2,
        RuntimeUpdate = 4,
        AnyUpdate = EditorUpdate | RuntimeUpdate,
    }
}
