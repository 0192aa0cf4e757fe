/*
 * Five pointer/length pairs laid out sequentially with one-byte packing, so each int length
 * directly follows its nint chunk: 60 bytes on 64-bit.
 */
using System.Runtime.InteropServices;

namespace BraviLor.Api.Multiplayer.Interop;

[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct Chunks5
{
    public nint Chunk1;
    public int Length1;
    public nint Chunk2;
    public int Length2;
    public nint Chunk3;
    public int Length3;
    public nint Chunk4;
    public int Length4;
    public nint Chunk5;
    public int Length5;
}
