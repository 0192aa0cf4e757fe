/*
 * Receives a native component location, and Found returns true when either the data pointer or the
 * heap pointer is nonzero.
 */
using System.Runtime.InteropServices;



namespace BraviLor.Api.Multiplayer.Interop;


[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct ComponentSlot
{
    public nint Data;
    public nint HeapSelf;
    public int Index;

    public readonly bool Found() => Data != 0 || HeapSelf != 0;
}
