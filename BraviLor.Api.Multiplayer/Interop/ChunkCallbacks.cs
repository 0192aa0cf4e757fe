/*
 * Callback signatures for chunked iteration over one to six components, each handed to the QueryN
 * delegate of the same arity. Every dN pointer pairs with the sN integer of the same index, and
 * count is shared by all of them.
 */
namespace BraviLor.Api.Multiplayer.Interop;

internal delegate void ChunkCallback1(nint d1, int count, int s1);

internal delegate void ChunkCallback2(nint d1, nint d2, int count, int s1, int s2);

internal delegate void ChunkCallback3(nint d1, nint d2, nint d3, int count, int s1, int s2, int s3);

internal delegate void ChunkCallback4(nint d1, nint d2, nint d3, nint d4, int count, int s1, int s2, int s3, int s4);

internal delegate void ChunkCallback5(nint d1, nint d2, nint d3, nint d4, nint d5, int count, int s1, int s2, int s3, int s4, int s5);

internal delegate void ChunkCallback6(nint d1, nint d2, nint d3, nint d4, nint d5, nint d6, int count, int s1, 
    int s2, int s3, int s4, int s5, int s6);
