using System.Runtime.InteropServices;

namespace BraviLor.Api.Multiplayer.Interop;

/// <summary>What the native side needs to store a mod component: its size in bytes.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct ModComponentRegistration
{
    public int Size;
}
