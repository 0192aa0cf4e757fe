/*
 * Signature taking an archetype id and a NativeList of serialized component ints.
 */
using BraviLor.Api.Idents;
using Yooni.Native.Container;

namespace BraviLor.Api.Multiplayer.Interop;

internal delegate void ModifyArchetypeDelegate(ArchetypeId archetype, NativeList<int> componentsSerialized);
