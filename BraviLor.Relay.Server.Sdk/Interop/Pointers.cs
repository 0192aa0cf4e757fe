using System.Runtime.InteropServices;
using Yooni.Native.Container;

namespace BraviLor.Relay.Server.Sdk.Interop;

// Native function pointers, each called through the matching delegate of
// BraviLor.Api.Multiplayer.Interop.

[StructLayout(LayoutKind.Sequential)]
public struct AotPointers
{
    public nint GetComponentIdByName;
    public nint RegisterModComponent;
}

[StructLayout(LayoutKind.Sequential)]
public struct ArchetypePointers
{
    public nint RegisterArchetype;
    public nint GetComponentPointer;
}

[StructLayout(LayoutKind.Sequential)]
public struct NetworkTimePointers
{
    public nint GetCurrentTime;
}

[StructLayout(LayoutKind.Sequential)]
public struct EcsApiPointers
{
    public nint Query;
}

[StructLayout(LayoutKind.Sequential)]
public struct ServerEventsPointers
{
    public nint Subscribe;
}

public struct RpcApiPointers;

public struct PlayerApiPointers;

/// <summary>What the native server hands the first phase.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct AotInitParams
{
    public AotPointers AotPointers;
    public NativeString256 ModDirectory;
}

/// <summary>What the native server hands the second phase.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct HostInitParams
{
    public ArchetypePointers ArchetypePointers;
    public NetworkTimePointers NetworkTimePointers;
    public EcsApiPointers EcsApiPointers;
    public RpcApiPointers RpcApiPointers;
    public PlayerApiPointers PlayerApiPointers;
    public ServerEventsPointers ServerEventsPointers;
}

/// <summary>What the second phase returns: the functions the native server calls; zero when absent.</summary>
[StructLayout(LayoutKind.Sequential)]
public struct ModPointers
{
    public nint TickSystems;
    public nint PostCreateEntityInit;
}
