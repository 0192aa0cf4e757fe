/*
 * Signature taking a component pointer and a byte buffer with its size, and returning an int.
 */
namespace BraviLor.Api.Multiplayer.Interop;

internal unsafe delegate int ReadSnapshotDelegate(nint componentPtr, byte* buffer, int size);
