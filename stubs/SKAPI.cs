using System;

/// <summary>
/// Stand-in for the hardware-key driver (the vendor's SKAPI library), which cannot be had here.
/// It holds only the calls that HKey and Module1 make, and it never finds a key: no licence
/// check can pass through it.
/// </summary>
static class SKAPI
{
    /// <summary>
    /// Number of keys attached.
    /// </summary>
    public static Int32 FindKeys()
    {
        return 0;
    }

    /// <summary>
    /// 1 when key index holds licence kind, else 0.
    /// </summary>
    public static Int32 CheckKey(Int32 index, Int32 kind)
    {
        return 0;
    }

    public static void Close()
    {
    }
}
