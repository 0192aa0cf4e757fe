/*
 * Signature taking a component pointer, a byte buffer with its size, and a clearDirty flag byte.
 */
namespace BraviLor.Api.Multiplayer.Interop;

internal unsafe delegate int ReadDeltaDelegate(nint componentPtr, byte* buffer, int size, byte clearDirty);
