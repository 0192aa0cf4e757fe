using BraviLor.Api.DI;
using BraviLor.Relay.Server.Sdk.Ecs.Components;
using BraviLor.Relay.Server.Sdk.Ecs.Systems;

namespace BraviLor.Relay.Server.Sdk;

/// <summary>The container mods register their services and systems in.</summary>
public interface IServerDependencyContainer : IDependencyContainer
{
    void RegisterSystem<TSystem>() where TSystem : ModSystemBase;
}

/// <summary>A server mod: the plugin host makes one per mod assembly.</summary>
public abstract class ServerModBase
{
    /// <summary>First phase: register the mod's components with the native side.</summary>
    public abstract void InitializeAot(ComponentRegistry registry);

    /// <summary>Second phase: register services, archetypes and systems.</summary>
    public abstract void Initialize(IServerDependencyContainer services, string modDirectory);
}
