using System;
using System.Runtime.InteropServices;

/// <summary>
/// The C runtime's memory and clock calls, and the key driver state that HKey uses.
/// </summary>
unsafe static class Module1
{
    /// <summary>
    /// Highest key index that KeyCheck found attached, -1 for none.
    /// </summary>
    public static Int32 PidCounter = -1;

    // size_t is pointer-sized, so the counts are passed as 64-bit values.
    [DllImport("msvcrt.dll")]
    public static extern void* calloc(ulong count, ulong size);

    [DllImport("msvcrt.dll")]
    public static extern void free(void* memblock);

    [DllImport("msvcrt.dll")]
    public static extern int clock();

    public static void SKAPIClose()
    {
        SKAPI.Close();
    }
}
