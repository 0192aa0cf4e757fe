/*
 * Three pointer/length pairs, byte-packed with no padding, so the struct takes 36 bytes on 64-bit.
 */
using System.Runtime.InteropServices;

namespace BraviLor.Api.Multiplayer.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Chunks3
{
    public nint Chunk1;
    public int Length1;
    public nint Chunk2;
    public int Length2;
    public nint Chunk3;
    public int Length3;
}
