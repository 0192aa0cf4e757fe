/*
 * Signature registering a list of serialized component ints and returning the resulting
 * ArchetypeId.
 */
using BraviLor.Api.Idents;
using Yooni.Native.Container;

namespace BraviLor.Api.Multiplayer.Interop;

internal delegate ArchetypeId RegisterArchetypeDelegate(NativeList<int> componentsSerialized);
