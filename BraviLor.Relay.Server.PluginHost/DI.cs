/*
 * Builds the host's dependency container with a console Serilog logger at Information level, a
 * logger factory and a "ModHost" logger, the mod-loading and relay serializer services, and an
 * initializer that gives ServerRpcHandlersBase instances their Rpc and Serializer.
 */
using System;
using Microsoft.Extensions.Logging;
using BraviLor.Api.DI;
using BraviLor.Api.Multiplayer.RPC;
using BraviLor.Api.Multiplayer.Serialization;
using BraviLor.Relay.Server.Sdk;
using BraviLor.Relay.Server.Sdk.Ecs;
using BraviLor.Relay.Server.Sdk.Ecs.Components;
using BraviLor.Relay.Server.Sdk.Ecs.Systems;
using BraviLor.Relay.Server.Sdk.Events;
using BraviLor.Relay.Server.Sdk.Rpc;
using Serilog;
using Serilog.Extensions.Logging;

namespace BraviLor.Relay.Server.PluginHost;

internal class DI : DependencyContainerBase, IServerDependencyContainer
{
    public override void Init()
    {
        base.Init();
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Information()
            .Enrich.FromLogContext()
            .WriteTo.Console()
            .CreateLogger();
        var factory = new SerilogLoggerFactory(Log.Logger);
        Container.RegisterInstance<ILoggerFactory>(factory);
        Container.RegisterInstance(factory.CreateLogger("ModHost"));
        Container.Register<RpcOffsetProvider>();
        Container.Register<ModLoader>();
        Container.Register<IRelaySerializerRegistration, DefaultRelaySerializerRegistration>();
        Container.Register<IRelaySerializer, RelaySerializer>();
        Container.RegisterInitializer<object>((obj, s) =>
        {
            if (obj is ServerRpcHandlersBase rpcHandlerBase)
            {
                // RpcApi is only registered in ModHost.InitializeManaged, so handlers should be
                // resolved after that call.
                rpcHandlerBase.Rpc = s.Resolve<RpcApi>();
                rpcHandlerBase.Serializer = s.Resolve<IRelaySerializer>();
            }
        });
    }

    public void RegisterSystem<TSystem>() where TSystem : ModSystemBase
    {
        // Only ModSystemBase and TSystem become service types, so ModHost's
        // ResolveAll<ModSystemBase> finds each registered system when building tick callbacks.
        Container.RegisterMany<TSystem>(type =>
            type == typeof(ModSystemBase) ||
            type == typeof(TSystem)
        );
    }
}
