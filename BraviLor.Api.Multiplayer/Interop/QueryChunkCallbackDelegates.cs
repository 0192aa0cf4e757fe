/*
 * Query signatures for one to six components: each takes the component ints c1 to cN and the
 * ChunkCallback of the same arity, whose parameters hold the same number of pointers and ints.
 */
namespace BraviLor.Api.Multiplayer.Interop;

internal delegate void Query1Delegate(int c1, ChunkCallback1 cb);

internal delegate void Query2Delegate(int c1, int c2, ChunkCallback2 cb);

internal delegate void Query3Delegate(int c1, int c2, int c3, ChunkCallback3 cb);

internal delegate void Query4Delegate(int c1, int c2, int c3, int c4, ChunkCallback4 cb);

internal delegate void Query5Delegate(int c1, int c2, int c3, int c4, int c5, ChunkCallback5 cb);

internal delegate void Query6Delegate(int c1, int c2, int c3, int c4, int c5, int c6, ChunkCallback6 cb);
