/*
 * Declares the world and cell component registries as thin subclasses of one shared base. Each is
 * built from its own set of registrations. The base adds a public RegisterComponent that forwards
 * a struct component and its default value to RegisterComponentImpl in ComponentRegistryBase.
 */
using System.Collections.Generic;

using Friflo.Engine.ECS;

using BraviLor.Api.ECS.Registry;

namespace BraviLor.Api.Multiplayer.ECS.Registry;



internal class WorldComponentRegistry(IEnumerable<IWorldComponentRegistration> registrations)
    : ArchetypeComponentRegistryBase<IWorldComponentRegistry>(registrations), IWorldComponentRegistry
{ }

internal class CellComponentRegistry(IEnumerable<ICellComponentRegistration> registrations) : ArchetypeComponentRegistryBase<ICellComponentRegistry>(registrations), ICellComponentRegistry
{ }

internal abstract class ArchetypeComponentRegistryBase<TRegistry>
    : ComponentRegistryBase<TRegistry, IComponent>, IArchetypeComponentRegistryBase<TRegistry>
    where TRegistry : IComponentRegistryBase<TRegistry, IComponent>
{
    protected ArchetypeComponentRegistryBase(IEnumerable<IComponentRegistrationBase<TRegistry, IComponent>> registrations) : base(registrations)
    { }

    /// <summary>
    /// If no value is passed, the default is default(T).
    /// </summary>
    public void RegisterComponent<T>(T defaultValue = default) where T : struct, IComponent => RegisterComponentImpl<T>(defaultValue);
}
