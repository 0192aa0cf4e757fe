/*
 * Signature mapping a component type name, given as a NativeString256, to an int id.
 */
using Yooni.Native.Container;

namespace BraviLor.Api.Multiplayer.Interop;

internal delegate int GetComponentIdByNameDelegate(NativeString256 typeName);
