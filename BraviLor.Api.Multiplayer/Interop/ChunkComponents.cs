using System.Runtime.InteropServices;



namespace BraviLor.Api.Multiplayer.Interop;

/// <summary>
/// Per-component view of one chunk; Stride is the byte step between consecutive entities.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct ChunkComponent
{
    public nint Data;
    public nint HeapSelf;
    public int Stride;
}

/// <summary>
/// Chunk callback delegate for managed world queries.
/// Called for each chunk that matches the query.
/// </summary>
/// <param name="ids">Pointer to entity IDs array</param>
/// <param name="comps">Pointer to ChunkComponent array</param>
/// <param name="n">Number of component entries in the array</param>
/// <param name="count">Number of entities in the chunk</param>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void ChunkCallback(nint ids, ChunkComponent* comps, int n, int count);
