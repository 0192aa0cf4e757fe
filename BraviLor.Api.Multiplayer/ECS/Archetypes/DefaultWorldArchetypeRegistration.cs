/*
 * Builds and registers the world archetype. It holds a metadata component, a scope tag, and each
 * component that the world component registry passes to the callback. Register builds the
 * archetype, and inside the builder's With callback it has the registry accept a callback that
 * adds components to that builder. The resulting id is stored in WorldArchetype, which stays
 * default until Register runs.
 */
using BraviLor.Api.ECS.Registry;
using BraviLor.Api.ECS.Worlds;
using BraviLor.Api.Idents;
using BraviLor.Api.Multiplayer.ECS.Archetypes;
using BraviLor.Api.Multiplayer.ECS.Components;
using BraviLor.Api.Multiplayer.ECS.Registry;

namespace BraviLor.Api.Multiplayer.ECS.Archetypes;

internal sealed class DefaultWorldArchetypeRegistration : IArchetypeRegistration
{
    public DefaultWorldArchetypeRegistration(IWorldComponentRegistry worldComponentRegistry)
    {
        this.worldComponentRegistry = worldComponentRegistry;
    }

    private IWorldComponentRegistry worldComponentRegistry;
    public ArchetypeId WorldArchetype { get; private set; }
    public void Register(IArchetypeRegistry registry)
    {
        WorldArchetype = registry.RegisterArchetype(new ArchetypeBuilder().Add<MetadataComponent>().AddTag<ScopeEntityTag>().With(b =>
        {
            worldComponentRegistry.Accept(new RegisterWorldComponentsCallback(b));
        }));
    }

    private class RegisterWorldComponentsCallback : IWorldComponentRegistryCallback
    {
        public RegisterWorldComponentsCallback(ArchetypeBuilder builder)
        {
            this.builder = builder;
        }

        private ArchetypeBuilder builder;

        public void AcceptComponent<T>(IWorldComponentRegistry registry, T defaultValue = default) where T : struct, Friflo.Engine.ECS.IComponent
        {
            // Adds the component with the given value as its initial value.
            builder.Add(defaultValue);
        }
    }
}
