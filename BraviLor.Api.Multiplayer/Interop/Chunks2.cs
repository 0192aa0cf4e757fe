using System.Runtime.InteropServices;

namespace BraviLor.Api.Multiplayer.Interop;

/// <summary>
/// Packed pointer and length pairs; two pairs take 24 bytes on 64-bit.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Chunks2
{
    public nint Chunk1;
    public int Length1;
    public nint Chunk2;
    public int Length2;
}
