/*
 * Signature taking a mod component registration and a display name, and returning an int.
 */
using Yooni.Native.Container;

namespace BraviLor.Api.Multiplayer.Interop;

internal delegate int RegisterModComponentDelegate(ModComponentRegistration registration, NativeString256 displayName);
