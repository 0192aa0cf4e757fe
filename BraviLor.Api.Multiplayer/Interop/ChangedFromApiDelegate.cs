/*
 * Callback signature that takes a raw component pointer and returns a byte.
 */
namespace BraviLor.Api.Multiplayer.Interop;

internal delegate byte ChangedFromApiDelegate(nint componentPtr);
