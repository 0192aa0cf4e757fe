// Stand-in for the native relay server, which is not part of this project: it loads the plugin
// host through its unmanaged entry points and plays the native side of every pointer it hands in,
// with plain native memory for the entities' components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BraviLor.Api.Idents;
using BraviLor.Api.Multiplayer.Interop;
using BraviLor.Relay.Server.PluginHost;
using BraviLor.Relay.Server.Sdk.Interop;
using BraviLor.Wukong.Common.ECS.Components;
using Yooni.Native.Container;

namespace RelayServer;

public sealed unsafe class NativeServer : IDisposable
{
    /// <summary>Rows each archetype has room for.</summary>
    public const int Capacity = 256;

    /// <summary>The native side's view of one component column of a chunk.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct Column
    {
        public nint Data;
        public nint HeapSelf;
        public int Stride;
    }

    /// <summary>The native side's view of a list of component ids.</summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct IdList
    {
        public int* Data;
        public int Length;
    }

    private sealed class Archetype(int[] componentIds, Dictionary<int, nint> blocks)
    {
        public readonly int[] ComponentIds = componentIds;
        public readonly Dictionary<int, nint> Blocks = blocks;
        public readonly List<int> Entities = new();
    }

    private sealed record Component(string Name, int Id, int Size);

    // The native functions are static, as native code is; they act on the server of this thread.
    [ThreadStatic]
    private static NativeServer? _current;

    private readonly List<Component> _components =
    [
        new(nameof(TransformComponent), 1, sizeof(TransformComponent)),
        new(nameof(HpComponent), 2, sizeof(HpComponent)),
    ];
    private readonly List<Archetype> _archetypes = new();
    private readonly Dictionary<int, (Archetype Archetype, int Row)> _entities = new();
    private ModPointers _modPointers;

    public NativeServer() => _current = this;

    /// <summary>The network time: a tick count.</summary>
    public uint Time { get; private set; }

    public IReadOnlyList<int> EntityIds => _entities.Keys.ToList();

    /// <summary>The native id given to a component name, or null.</summary>
    public int? ComponentId(string name) => _components.FirstOrDefault(c => c.Name == name)?.Id;

    /// <summary>First phase: an empty ModDirectory unless a mods folder is given.</summary>
    public void InitializeAot(string? modsFolder)
    {
        var initParams = new AotInitParams
        {
            AotPointers = new AotPointers
            {
                GetComponentIdByName = (nint)(delegate* unmanaged<NativeString256, int>)&GetComponentIdByName,
                RegisterModComponent = (nint)(delegate* unmanaged<ModComponentRegistration, NativeString256, int>)&RegisterModComponent,
            },
            ModDirectory = new NativeString256(modsFolder ?? ""),
        };
        delegate* unmanaged<AotInitParams, void> initializeAot = &ModHost.InitializeAotUnmanaged;
        initializeAot(initParams);
    }

    /// <summary>Second phase; server events are not offered.</summary>
    public ModPointers Initialize()
    {
        var initParams = new HostInitParams
        {
            ArchetypePointers = new ArchetypePointers
            {
                RegisterArchetype = (nint)(delegate* unmanaged<IdList, ArchetypeId>)&RegisterArchetype,
                GetComponentPointer = (nint)(delegate* unmanaged<int, int, nint>)&GetComponentPointer,
            },
            NetworkTimePointers = new NetworkTimePointers { GetCurrentTime = (nint)(delegate* unmanaged<uint>)&GetCurrentTime },
            EcsApiPointers = new EcsApiPointers { Query = (nint)(delegate* unmanaged<int*, int, nint, void>)&Query },
        };
        delegate* unmanaged<HostInitParams, ModPointers> initialize = &ModHost.InitializeUnmanaged;
        return _modPointers = initialize(initParams);
    }

    public ModPointers Start(string? modsFolder)
    {
        InitializeAot(modsFolder);
        return Initialize();
    }

    /// <summary>
    /// Creates count entities in each archetype, sets the game's own components natively, each
    /// entity other values, then has the host initialise the mod components.
    /// </summary>
    public void CreateEntities(int count)
    {
        var postCreate = (delegate* unmanaged<ArchetypeId, int, void>)_modPointers.PostCreateEntityInit;
        for (var a = 0; a < _archetypes.Count; a++)
        {
            for (var i = 0; i < count; i++)
            {
                var id = _entities.Count + 1;
                var archetype = _archetypes[a];
                _entities[id] = (archetype, archetype.Entities.Count);
                archetype.Entities.Add(id);
                if (Pointer(id, ComponentId(nameof(TransformComponent))) is var transform and not 0)
                    ((TransformComponent*)transform)->Position = new Vector3(id, 2 * id, 3 * id);
                if (Pointer(id, ComponentId(nameof(HpComponent))) is var hp and not 0)
                    *(HpComponent*)hp = new HpComponent { Hp = 30 + 20 * id, HpMaxBase = 100 };
                if (postCreate != null)
                    postCreate(new ArchetypeId(a), id);
            }
        }
    }

    /// <summary>Ticks the systems, deltaTime 1, advancing the network time before each tick.</summary>
    public void Tick(int ticks)
    {
        var tick = (delegate* unmanaged<float, float, void>)_modPointers.TickSystems;
        if (tick == null)
            return;
        for (var i = 0; i < ticks; i++)
            tick(1f, ++Time);
    }

    /// <summary>Hands the Transform and Hp blocks of the first archetype holding both to the host.</summary>
    public void IteratePositions()
    {
        int transformId = ComponentId(nameof(TransformComponent))!.Value, hpId = ComponentId(nameof(HpComponent))!.Value;
        var archetype = _archetypes.FirstOrDefault(a => a.Blocks.ContainsKey(transformId) && a.Blocks.ContainsKey(hpId));
        var chunks = new Chunks2
        {
            Chunk1 = archetype?.Blocks[transformId] ?? 0, Length1 = archetype?.Entities.Count ?? 0,
            Chunk2 = archetype?.Blocks[hpId] ?? 0, Length2 = archetype?.Entities.Count ?? 0,
        };
        delegate* unmanaged<void*, void> iterate = &InteropTests.IteratePositionsUnmanaged;
        iterate(&chunks);
    }

    public Vector3 SingleQuery()
    {
        delegate* unmanaged<Vector3> query = &InteropTests.ExecuteSingleQueryUnmanaged;
        return query();
    }

    public void DoubleQuery()
    {
        delegate* unmanaged<void> query = &InteropTests.ExecuteDoubleQueryUnmanaged;
        query();
    }

    /// <summary>An entity's component as the native side stores it.</summary>
    public T Read<T>(int entityId, string componentName) where T : unmanaged =>
        *(T*)Pointer(entityId, ComponentId(componentName));

    /// <summary>Prints every entity's components; mod components as the floats they hold.</summary>
    public void Print(string title)
    {
        Console.WriteLine(title);
        foreach (var (id, (archetype, _)) in _entities.OrderBy(e => e.Key))
        {
            var values = archetype.ComponentIds.Select(c => _components.First(x => x.Id == c)).Select(c => c.Name switch
            {
                nameof(TransformComponent) => $"Position={Read<TransformComponent>(id, c.Name).Position}",
                nameof(HpComponent) => $"Hp={Read<HpComponent>(id, c.Name).Hp} HpMaxBase={Read<HpComponent>(id, c.Name).HpMaxBase}",
                _ => $"{c.Name}=[{string.Join(", ", new Span<float>((void*)Pointer(id, c.Id), c.Size / sizeof(float)).ToArray())}]",
            });
            Console.WriteLine($"  entity {id}: {string.Join(", ", values)}");
        }
    }

    public void Dispose()
    {
        foreach (var block in _archetypes.SelectMany(a => a.Blocks.Values))
            NativeMemory.Free((void*)block);
        _archetypes.Clear();
        _entities.Clear();
    }

    private nint Pointer(int entityId, int? componentId)
    {
        if (componentId is not { } component || !_entities.TryGetValue(entityId, out var entity)
            || !entity.Archetype.Blocks.TryGetValue(component, out var block))
            return 0;
        return block + entity.Row * _components.First(c => c.Id == component).Size;
    }

    [UnmanagedCallersOnly]
    private static int GetComponentIdByName(NativeString256 name) => _current!.ComponentId(name.ToString()) ?? -1;

    [UnmanagedCallersOnly]
    private static int RegisterModComponent(ModComponentRegistration registration, NativeString256 name)
    {
        var components = _current!._components;
        var id = 100 + components.Count;
        components.Add(new Component(name.ToString(), id, registration.Size));
        return id;
    }

    [UnmanagedCallersOnly]
    private static ArchetypeId RegisterArchetype(IdList componentIds)
    {
        var server = _current!;
        var ids = new Span<int>(componentIds.Data, componentIds.Length).ToArray();
        var blocks = ids.ToDictionary(id => id, id =>
            (nint)NativeMemory.AllocZeroed((nuint)(Capacity * server._components.First(c => c.Id == id).Size)));
        server._archetypes.Add(new Archetype(ids, blocks));
        return new ArchetypeId(server._archetypes.Count - 1);
    }

    [UnmanagedCallersOnly]
    private static nint GetComponentPointer(int entityId, int componentType) => _current!.Pointer(entityId, componentType);

    [UnmanagedCallersOnly]
    private static uint GetCurrentTime() => _current!.Time;

    /// <summary>Hands each non-empty chunk that holds every asked component to the callback.</summary>
    [UnmanagedCallersOnly]
    private static void Query(int* componentIds, int n, nint callback)
    {
        var ids = new Span<int>(componentIds, n).ToArray();
        var chunkCallback = (delegate* unmanaged<nint, Column*, int, int, void>)callback;
        var columns = stackalloc Column[n];
        foreach (var archetype in _current!._archetypes.ToList())
        {
            if (archetype.Entities.Count == 0 || !ids.All(archetype.Blocks.ContainsKey))
                continue;
            for (var i = 0; i < n; i++)
                columns[i] = new Column { Data = archetype.Blocks[ids[i]], Stride = _current._components.First(c => c.Id == ids[i]).Size };
            var entityIds = archetype.Entities.ToArray();
            fixed (int* entities = entityIds)
                chunkCallback((nint)entities, columns, n, entityIds.Length);
        }
    }
}
