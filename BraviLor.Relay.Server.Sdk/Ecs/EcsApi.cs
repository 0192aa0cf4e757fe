/*
 * Gives managed code direct access to component data held by the native side. EcsApi maps
 * component types to native ids through ComponentRegistry and asks the native query function for
 * matching chunks. It then passes the action a ref into each row, so writes land in native memory.
 * ArchetypeRegistry registers a builder's component ids natively and records the defaults of only
 * the mod components. RunPostCreateInit later writes those defaults into a newly created entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Friflo.Engine.ECS;
using Yooni.Native.Container;
using BraviLor.Api.ECS.Registry;
using BraviLor.Api.Idents;
using BraviLor.Api.Multiplayer.Interop;
using BraviLor.Relay.Server.Sdk.Ecs.Components;
using BraviLor.Relay.Server.Sdk.Interop;

namespace BraviLor.Relay.Server.Sdk.Ecs;

public delegate void QueryAction<T1>(ref T1 component1);

public delegate void QueryAction<T1, T2>(ref T1 component1, ref T2 component2);

/// <summary>Runs actions in place on the components the native side stores.</summary>
public unsafe class EcsApi
{
    private readonly QueryDelegate _query;
    private readonly ComponentRegistry _registry;

    public EcsApi(EcsApiPointers pointers, ComponentRegistry registry)
    {
        _query = Marshal.GetDelegateForFunctionPointer<QueryDelegate>(pointers.Query);
        _registry = registry;
    }

    public void Query<T1>(QueryAction<T1> action) where T1 : struct, IComponent
    {
        // Ids are looked up on each call; ComponentRegistry caches a game component's id after its
        // first native lookup.
        Query([_registry.GetComponentId<T1>()], (components, row) =>
            action(ref Row<T1>(components[0], row)));
    }

    public void Query<T1, T2>(QueryAction<T1, T2> action) where T1 : struct, IComponent where T2 : struct, IComponent
    {
        Query([_registry.GetComponentId<T1>(), _registry.GetComponentId<T2>()], (components, row) =>
            action(ref Row<T1>(components[0], row), ref Row<T2>(components[1], row)));
    }

    /// <summary>
    /// Row address is column base plus row times stride; for example, Data 0x1000, stride 8 and row
    /// 3 give 0x1018.
    /// </summary>
    private static ref T Row<T>(ChunkComponent component, int row) =>
        ref Unsafe.AsRef<T>((void*)(component.Data + row * component.Stride));

    private delegate void RowAction(ChunkComponent* components, int row);

    /// <summary>Asks the native side for every chunk holding the components and visits each row.</summary>
    private void Query(int[] componentIds, RowAction action)
    {
        // The native side calls this once per chunk, with count rows; the first and third
        // arguments are ignored.
        ChunkCallback callback = (_, components, _, count) =>
        {
            for (var row = 0; row < count; row++)
                action(components, row);
        };
        fixed (int* ids = componentIds)
            _query(ids, componentIds.Length, callback);
        // Keeps the callback delegate referenced until the native query has returned, because
        // native code holds only its function pointer.
        GC.KeepAlive(callback);
    }
}

/// <summary>
/// Registers archetypes with the native side and writes the defaults of their mod components into
/// each new entity; the game's own components are set natively.
/// </summary>
public class ArchetypeRegistry : IArchetypeRegistry
{
    private readonly RegisterArchetypeDelegate _registerArchetype;
    private readonly GetComponentPointerDelegate _getComponentPointer;
    private readonly ComponentRegistry _components;
    private readonly Dictionary<ArchetypeId, List<(int ComponentId, Action<nint> WriteDefault)>> _modDefaults = new();

    public ArchetypeRegistry(ArchetypePointers pointers, ComponentRegistry components, IEnumerable<IArchetypeRegistration> registrations)
    {
        _registerArchetype = Marshal.GetDelegateForFunctionPointer<RegisterArchetypeDelegate>(pointers.RegisterArchetype);
        _getComponentPointer = Marshal.GetDelegateForFunctionPointer<GetComponentPointerDelegate>(pointers.GetComponentPointer);
        _components = components;
        foreach (var registration in registrations)
            registration.Register(this);
    }

    public ArchetypeId RegisterArchetype(ArchetypeBuilder builder)
    {
        // ids keeps the builder's component order, so ids[i] matches Components[i] in the Select
        // below.
        var ids = builder.Components.Select(c => _components.GetComponentId(c.Type)).ToArray();
        // The list is disposed only when the method returns, so it stays valid through the native
        // call.
        using var list = new NativeList<int>(ids);
        var archetype = _registerArchetype(list);
        // Game components are filtered out because the native side sets them; registering an
        // archetype id again replaces its earlier entry.
        _modDefaults[archetype] = builder.Components
            .Select((component, i) => (ComponentId: ids[i], component))
            .Where(x => _components.IsModComponent(x.component.Type))
            .Select(x => (x.ComponentId, x.component.WriteDefault))
            .ToList();
        return archetype;
    }

    /// <summary>
    /// An archetype with no recorded entry is skipped, and a zero component pointer is skipped
    /// rather than written to.
    /// </summary>
    public void RunPostCreateInit(ArchetypeId archetype, int entityId)
    {
        if (!_modDefaults.TryGetValue(archetype, out var defaults))
            return;
        foreach (var (componentId, writeDefault) in defaults)
        {
            var pointer = _getComponentPointer(entityId, componentId);
            if (pointer != 0)
                writeDefault(pointer);
        }
    }
}
