using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using BraviLor.Api.Interop;
using BraviLor.Api.Multiplayer;
using BraviLor.Api.Multiplayer.ConflictResolution;
using BraviLor.Api.Multiplayer.ECS.Registry;
using BraviLor.Api.Multiplayer.Interop;
using BraviLor.Api.ECS.Registry;
using BraviLor.Relay.Server.Sdk.ConflictResolution;
using BraviLor.Relay.Server.Sdk.Ecs;
using BraviLor.Relay.Server.Sdk.Ecs.Components;
using BraviLor.Relay.Server.Sdk.Ecs.Systems;
using BraviLor.Relay.Server.Sdk.Events;
using BraviLor.Relay.Server.Sdk.Interop;
using BraviLor.Relay.Server.Sdk.Players;
using BraviLor.Relay.Server.Sdk.Rpc;

namespace BraviLor.Relay.Server.PluginHost;

public static class ModHost
{
    /// <summary>
    /// Thread-static state: the native host must call both initialization entry points and use the
    /// returned pointers from the same thread, or Services is null.
    /// </summary>
    [ThreadStatic]
    private static DI _services;
    [ThreadStatic]
    private static PinnedDelegateStore _delegateStore;
    internal static DI Services => _services;
    
    /// <summary>
    /// Trampoline method required to use UnmanagedCallersOnly
    /// </summary>
    [UnmanagedCallersOnly]
    public static void InitializeAotUnmanaged(AotInitParams initParams)
    {
        InitializeAotManaged(initParams);
    }
    
    /// <summary>
    /// Resolved on each access, so it throws if used before InitializeAotManaged has created the
    /// container.
    /// </summary>
    private static ILogger Logger => Services.Resolve<ILogger>();

    /// <summary>
    /// First phase: builds the container, registers the component registry and loads mod assemblies
    /// so components are registered before the native host finishes setup.
    /// </summary>
    public static void InitializeAotManaged(AotInitParams initParams)
    {
        _services = new DI();
        _services.Init();
        Logger.LogInformation("Mod host pre-initializing");

        var modComponentManager = new ModComponentManager();
        _services.RegisterSingleton(modComponentManager);
        _services.RegisterSingleton(ServerSideSettings.ServerSide());
        _services.RegisterSingleton(new ComponentRegistry(
            initParams.AotPointers,
            modComponentManager,
            Logger));
        
        // An empty directory from the native side becomes null, which makes the loader fall back
        // to the mods folder beside this assembly.
        var modsPath = initParams.ModDirectory.Length > 0 ? initParams.ModDirectory.ToString() : null;
        Services.Resolve<ModLoader>().LoadFrom(modsPath!, Services);

        Logger.LogInformation("Mod host pre-initialized");
    }

    /// <summary>
    /// Trampoline method required to use UnmanagedCallersOnly
    /// </summary>
    [UnmanagedCallersOnly]
    public static ModPointers InitializeUnmanaged(HostInitParams initParams)
    {
        return InitializeManaged(initParams);
    }
    
    /// <summary>
    /// Initializes the mod host environment, initializes the loaded mods, and prepares all required services for plugin execution.
    /// </summary>
    /// <param name="initParams">
    /// Initialization parameters passed from the native host. Contains pointers to APIs and delegates needed for fully and partially managed and native server components
    /// </param>
    /// <remarks>
    /// This method sets up the mod execution context, including dependency injection, ECS archetype
    /// registration, and mod initialization. It also registers system tick callbacks for all mods, combining them into a
    /// single delegate for efficient invocation by the native side. This enables mods to participate in the
    /// server's update cycle.
    /// </remarks>
    public static ModPointers InitializeManaged(HostInitParams initParams)
    {
        // Second phase; depends on InitializeAotManaged having run on this thread.
        Logger.LogInformation("Mod host initializing.");

        // Registration order matters: each API below resolves INetworkTime, the change store or
        // the component registry that must already be registered.
        Services.RegisterSingleton(initParams.ArchetypePointers);
        Services.RegisterSingleton<IArchetypeRegistration, ModChangeComponentArchetypeRegistration>();
        Services.RegisterSingleton<IArchetypeRegistry, ArchetypeRegistry>();
        Services.RegisterSingleton<INetworkTime>(new NetworkTime(initParams.NetworkTimePointers));
        Services.RegisterSingleton<IChangeTrackingStore, ChangeTrackingStore>();
        Services.RegisterSingleton(new EcsApi(initParams.EcsApiPointers, Services.Resolve<ComponentRegistry>()));
        Services.RegisterSingleton(new RpcApi(initParams.RpcApiPointers, Services.Resolve<INetworkTime>(), Services.Resolve<IChangeTrackingStore>()));
        Services.RegisterSingleton(new PlayerApi(initParams.PlayerApiPointers, Services.Resolve<INetworkTime>(), Services.Resolve<IChangeTrackingStore>()));
        // Server events are optional; a zero Subscribe pointer means the native host offers none,
        // and ServerEventsApi is then not registered.
        if (initParams.ServerEventsPointers.Subscribe != IntPtr.Zero)
            Services.RegisterSingleton(new ServerEventsApi(initParams.ServerEventsPointers, Services.Resolve<EcsApi>(), Services.Resolve<INetworkTime>(), Services.Resolve<IChangeTrackingStore>(), Services.Resolve<ILogger>()));

        //initialize mods and pass them services
        Services.Resolve<ModLoader>().InitializeMods(Services);
        // Hosted services start only after every mod has registered its services in
        // InitializeMods.
        Services.StartHostedServices();
        
        Logger.LogInformation("Mod host initialized");

        // Callbacks are built after mod initialization so systems registered by mods are included.
        return new ModPointers()
        {
            TickSystems = RegisterSystemTickCallbacks(),
            PostCreateEntityInit = RegisterPostCreateEntityInitCallback()
        };
    }

    private static IntPtr RegisterPostCreateEntityInitCallback()
    {
        // Pinning keeps the delegates reachable for the native side; the store lives in a
        // thread-static field for the lifetime of the thread.
        _delegateStore ??= new PinnedDelegateStore();
        var registry = Services.Resolve<IArchetypeRegistry>() as ArchetypeRegistry;
        // A zero pointer tells the native side to skip post-create initialization.
        if (registry == null)
        {
            Logger.LogWarning("Archetype registry is not the mod implementation, mod components will not be natively initialised");
            return IntPtr.Zero;
        }
        var action = new PostCreateEntityInitDelegate(registry.RunPostCreateInit);
        return _delegateStore.PinDelegate(action);
    }
    
    private static IntPtr RegisterSystemTickCallbacks()
    {
        _delegateStore ??= new PinnedDelegateStore();
        var delegates = Services.ResolveAll<ModSystemBase>()
            .Select(modSystem =>
            {
                // Resolved once per system when the callback is built, not on every tick.
                var netTime = Services.Resolve<INetworkTime>();
                var changeStore = Services.Resolve<IChangeTrackingStore>();
                // ReSharper disable once ConvertToLocalFunction - intentional per loop iteration
                TickSystemsDelegate updateAction = (deltaTime, time) =>
                {
                    // Each system runs inside its own server-authoring write context stamped with
                    // the current network time, disposed after Update returns.
                    using var _ = ComponentWriteContext.EnterServerAuthoring(netTime.GetCurrentTime(), changeStore);
                    modSystem.Update(deltaTime, time);
                };
                return updateAction;
            })
            .ToList();
        
        //there are no systems, nop callback
        if (delegates.Count == 0)
            return IntPtr.Zero;
        
        // Multicast delegate: one native call runs every system in ResolveAll order; an exception
        // in one system stops the ones after it.
        var combined = delegates.Aggregate((acc, x) => (TickSystemsDelegate)Delegate.Combine(acc, x));

        return _delegateStore.PinDelegate(combined);
    }
}
