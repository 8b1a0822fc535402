namespace Blaze.Framework
{
    /// <summary>
    /// Registered for Lua; it holds no members yet.
    /// </summary>
    public static class LayerExtension
    {
    }
}
