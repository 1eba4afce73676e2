public static partial class Mess {
    /// <summary>
    /// Base of the handler interfaces: a behaviour is registered under each interface it
    /// implements that derives from this one.
    /// </summary>
    public interface IHandler { }
}
