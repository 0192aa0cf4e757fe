/*
 * Collects networked component types in the order they are registered, then replays them into a
 * networked component registry, each with reliable ordered delivery. Only types added through
 * RegisterComponent before Register runs are included, and adding the same type twice throws.
 */
using System;
using System.Collections.Generic;

using LiteNetLib;

using BraviLor.Api.Multiplayer.ECS.Components;

namespace BraviLor.Api.Multiplayer.ECS.Registry;

internal class CustomComponentNetworkRegistry : INetworkedComponentRegistration, IComponentRegistry
{
    private readonly List<Type> _registeredComponentTypes = [];
    public void Register(INetworkedComponentRegistry registry)
    {
        foreach (var componentType in _registeredComponentTypes)
        {
            registry.RegisterComponent(componentType, DeliveryMethod.ReliableOrdered);
        }
    }

    public IComponentRegistry RegisterComponent<T>() where T : struct, INetworkedComponent
    {
        if (_registeredComponentTypes.Contains(typeof(T)))
        {
            throw new InvalidOperationException($"Component type {typeof(T).FullName} is already registered.");
        }
        _registeredComponentTypes.Add(typeof(T));
        // Returns itself so calls can be chained.
        return this;
    }
}
