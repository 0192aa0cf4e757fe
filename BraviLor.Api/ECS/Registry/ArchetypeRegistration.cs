using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Friflo.Engine.ECS;
using BraviLor.Api.Idents;

namespace BraviLor.Api.ECS.Registry;

/// <summary>Registers archetypes when the archetype registry is made.</summary>
public interface IArchetypeRegistration
{
    void Register(IArchetypeRegistry registry);
}

public interface IArchetypeRegistry
{
    ArchetypeId RegisterArchetype(ArchetypeBuilder builder);
}

/// <summary>One component of an archetype: its type and how to write its default value.</summary>
public readonly record struct ArchetypeComponent(Type Type, Action<nint> WriteDefault);

/// <summary>Collects an archetype's components, each with the default value a new entity gets.</summary>
public sealed unsafe class ArchetypeBuilder
{
    private readonly List<ArchetypeComponent> _components = new();

    public IReadOnlyList<ArchetypeComponent> Components => _components;

    public ArchetypeBuilder Add<T>(T defaultValue = default) where T : struct, IComponent
    {
        _components.Add(new ArchetypeComponent(typeof(T), pointer => Unsafe.Write((void*)pointer, defaultValue)));
        return this;
    }
}
