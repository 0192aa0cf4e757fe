using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using Friflo.Engine.ECS;
using Yooni.Native.Container;
using BraviLor.Api.ECS.Registry;
using BraviLor.Api.Multiplayer.ECS.Components;
using BraviLor.Api.Multiplayer.ECS.Registry;
using BraviLor.Api.Multiplayer.Interop;
using BraviLor.Relay.Server.Sdk.Interop;

namespace BraviLor.Relay.Server.Sdk.Ecs.Components;

/// <summary>Keeps the native ids of the mod components by type.</summary>
public class ModComponentManager
{
    private readonly Dictionary<Type, int> _ids = new();

    public bool TryGetId(Type componentType, out int id) => _ids.TryGetValue(componentType, out id);

    internal void Add(Type componentType, int id) => _ids.Add(componentType, id);
}

/// <summary>Registers mod components with the native side and maps component types to native ids.</summary>
public class ComponentRegistry : IComponentRegistry
{
    private readonly GetComponentIdByNameDelegate _getComponentIdByName;
    private readonly RegisterModComponentDelegate _registerModComponent;
    private readonly ModComponentManager _modComponents;
    private readonly ILogger _logger;
    // The game's component ids do not change, so each is asked of the native side once, not on every query.
    private readonly Dictionary<Type, int> _gameComponentIds = new();

    public ComponentRegistry(AotPointers pointers, ModComponentManager modComponents, ILogger logger)
    {
        _getComponentIdByName = Marshal.GetDelegateForFunctionPointer<GetComponentIdByNameDelegate>(pointers.GetComponentIdByName);
        _registerModComponent = Marshal.GetDelegateForFunctionPointer<RegisterModComponentDelegate>(pointers.RegisterModComponent);
        _modComponents = modComponents;
        _logger = logger;
    }

    /// <summary>Registering the same type twice throws InvalidOperationException.</summary>
    public IComponentRegistry RegisterComponent<T>() where T : struct, INetworkedComponent
    {
        if (_modComponents.TryGetId(typeof(T), out _))
            throw new InvalidOperationException($"Component type {typeof(T).FullName} is already registered.");
        var id = _registerModComponent(new ModComponentRegistration { Size = Unsafe.SizeOf<T>() }, new NativeString256(typeof(T).Name));
        _modComponents.Add(typeof(T), id);
        _logger.LogInformation("Registered mod component {Component} with native id {Id}", typeof(T).Name, id);
        return this;
    }

    public int GetComponentId<T>() where T : struct, IComponent => GetComponentId(typeof(T));

    /// <summary>The recorded id of a mod component, else the native id of the game's component of that name.</summary>
    public int GetComponentId(Type componentType)
    {
        if (_modComponents.TryGetId(componentType, out var id) || _gameComponentIds.TryGetValue(componentType, out id))
            return id;
        return _gameComponentIds[componentType] = _getComponentIdByName(new NativeString256(componentType.Name));
    }

    internal bool IsModComponent(Type componentType) => _modComponents.TryGetId(componentType, out _);
}

/// <summary>
/// Registers no archetype: change components are not stored natively but in ChangeTrackingStore.
/// </summary>
public class ModChangeComponentArchetypeRegistration : IArchetypeRegistration
{
    public void Register(IArchetypeRegistry registry)
    {
    }
}
