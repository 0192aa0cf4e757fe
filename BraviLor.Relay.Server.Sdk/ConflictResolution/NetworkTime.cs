using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Friflo.Engine.ECS;
using BraviLor.Api.Multiplayer.ConflictResolution;
using BraviLor.Api.Multiplayer.Interop;
using BraviLor.Relay.Server.Sdk.Interop;

namespace BraviLor.Relay.Server.Sdk.ConflictResolution;

/// <summary>Asks the native side for the network time on every call.</summary>
internal sealed class NetworkTime(NetworkTimePointers pointers) : INetworkTime
{
    private readonly GetCurrentTimeDelegate _getCurrentTime =
        Marshal.GetDelegateForFunctionPointer<GetCurrentTimeDelegate>(pointers.GetCurrentTime);

    public uint GetCurrentTime() => _getCurrentTime();
}

/// <summary>Keeps one change component of each type per entity id, default at first use.</summary>
public sealed class ChangeTrackingStore : IChangeTrackingStore
{
    private readonly Dictionary<(System.Type Type, int Id), object> _components = new();

    public ref T GetChangeComponent<T>(int id) where T : struct, IComponent
    {
        if (!_components.TryGetValue((typeof(T), id), out var box))
            _components[(typeof(T), id)] = box = new StrongBox<T>();
        return ref ((StrongBox<T>)box).Value;
    }
}
