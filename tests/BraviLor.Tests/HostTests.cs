using System;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using BraviLor.Api.Multiplayer;
using BraviLor.Api.Multiplayer.ECS.Components;
using BraviLor.Relay.Server.PluginHost;
using BraviLor.Relay.Server.Sdk;
using BraviLor.Relay.Server.Sdk.Ecs.Components;
using BraviLor.Relay.Server.Sdk.Ecs.Systems;
using BraviLor.Relay.Server.Sdk.Rpc;
using BraviLor.Wukong.Common.ECS.Components;
using RelayServer;
using Xunit;

namespace BraviLor.Tests;

/// <summary>The plugin host as the relay-server stand-in drives it, with the sample mod.</summary>
public class HostTests : IDisposable
{
    // Made in each test, not in the constructor: the host's state belongs to the thread that runs it.
    private readonly string _temp = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// xUnit makes a new instance for each test, so each test's temporary folder is removed
    /// recursively once that test ends.
    /// </summary>
    public void Dispose() => Directory.Delete(_temp, true);

    /// <summary>
    /// Registered as a system in the tick test, so its Update runs inside a real tick and records
    /// the write context in effect then.
    /// </summary>
    private sealed class ProbeSystem : ModSystemBase
    {
        /// <summary>
        /// Stays null until Update runs, and afterwards holds what the latest Update saw.
        /// </summary>
        public ComponentWriteState? SeenDuringTick;
        public override void Update(float deltaTime, float totalTime) => SeenDuringTick = ComponentWriteContext.Current;
    }

    private sealed class ProbeService : IHostedService
    {
        /// <summary>
        /// Reads true only if the sample mod's RegenSystem was already registered when hosted
        /// services started, which shows that mods are initialized first.
        /// </summary>
        public bool SawModSystemsAtStart;
        public Task StartAsync(CancellationToken cancellationToken)
        {
            // Matches by simple type name rather than by a type reference.
            SawModSystemsAtStart = ModHost.Services.ResolveAll<ModSystemBase>().Any(s => s.GetType().Name == "RegenSystem");
            return Task.CompletedTask;
        }
        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }

    /// <summary>
    /// Has no members of its own; the test checks that the container fills its Rpc and Serializer
    /// when it is resolved.
    /// </summary>
    private sealed class ProbeHandlers : ServerRpcHandlersBase;

    /// <summary>
    /// Marker component used only by HalfRegisteredMod's double registration.
    /// </summary>
    private struct ProbeComponent : INetworkedComponent;

    /// <summary>The mod in this assembly, found when a copy of it is a package: its InitializeAot throws halfway.</summary>
    private sealed class HalfRegisteredMod : ServerModBase
    {
        /// <summary>
        /// Static, so the flag is shared by every test in the process and can be read after the
        /// host has made its own instance.
        /// </summary>
        public static bool Initialized;
        /// <summary>
        /// The chained call registers ProbeComponent twice, so the second call fails after the
        /// first has gone in.
        /// </summary>
        public override void InitializeAot(ComponentRegistry registry) => registry.RegisterComponent<ProbeComponent>().RegisterComponent<ProbeComponent>();
        public override void Initialize(IServerDependencyContainer services, string modDirectory) => Initialized = true;
    }

    [Fact]
    public void Both_phases_load_the_sample_mod_from_the_folder_beside_the_plugin_host()
    {
        using var server = new NativeServer();
        // With a null folder, mods are looked for beside the plugin host.
        var pointers = server.Start(null);

        // RegenComponent comes only from the sample mod, so a non-null id shows that the mod was
        // loaded.
        Assert.NotNull(server.ComponentId("RegenComponent"));
        Assert.NotEqual(0, pointers.TickSystems);
        Assert.NotEqual(0, pointers.PostCreateEntityInit);
    }

    [Fact]
    public void Packages_without_a_server_folder_files_that_are_not_assemblies_and_mods_that_fail_to_register_are_skipped()
    {
        using var server = new NativeServer();
        var mods = Path.Combine(_temp, "mods");
        var sample = Path.Combine(AppContext.BaseDirectory, "mods", "sample");
        // Five packages: a has a manifest but no server folder, b has a server file that is not an
        // assembly, c has no manifest, d links to the sample mod, and e holds a copy of this test
        // assembly.
        Directory.CreateDirectory(Path.Combine(mods, "a-client-only"));
        File.WriteAllText(Path.Combine(mods, "a-client-only", "manifest.json"), """{"UniqueId": "client"}""");
        Directory.CreateDirectory(Path.Combine(mods, "b-broken", "server"));
        File.WriteAllText(Path.Combine(mods, "b-broken", "manifest.json"), """{"UniqueId": "broken"}""");
        File.WriteAllText(Path.Combine(mods, "b-broken", "server", "native.dll"), "not an assembly");
        Directory.CreateDirectory(Path.Combine(mods, "c-no-manifest"));
        Directory.CreateSymbolicLink(Path.Combine(mods, "d-sample"), sample);
        Directory.CreateDirectory(Path.Combine(mods, "e-half-registered", "server"));
        File.WriteAllText(Path.Combine(mods, "e-half-registered", "manifest.json"), """{"UniqueId": "half"}""");
        // The copied assembly contains HalfRegisteredMod, so that mod is found when the e package
        // is scanned.
        File.Copy(typeof(HostTests).Assembly.Location, Path.Combine(mods, "e-half-registered", "server", "BraviLor.Tests.dll"));

        // Start must get through every broken package without throwing.
        server.Start(mods);

        Assert.NotNull(server.ComponentId("RegenComponent"));
        // A mod whose InitializeAot failed must not go on to Initialize.
        Assert.False(HalfRegisteredMod.Initialized);
    }

    [Fact]
    public void Container_starts_hosted_services_after_the_mods_and_sets_up_rpc_handlers()
    {
        using var server = new NativeServer();
        server.InitializeAot(null);
        // Registered between the two phases, so it is in place before Initialize starts the hosted
        // services.
        ModHost.Services.RegisterSingleton<IHostedService, ProbeService>();
        server.Initialize();
        // Registered after Initialize, so the asserts show that Rpc and Serializer are set when
        // the handlers are resolved.
        ModHost.Services.RegisterSingleton<ProbeHandlers, ProbeHandlers>();

        Assert.True(((ProbeService)ModHost.Services.Resolve<IHostedService>()).SawModSystemsAtStart);
        var handlers = ModHost.Services.Resolve<ProbeHandlers>();
        Assert.NotNull(handlers.Rpc);
        Assert.NotNull(handlers.Serializer);
    }

    [Fact]
    public void Without_systems_TickSystems_is_zero_and_the_single_query_returns_the_origin()
    {
        using var server = new NativeServer();
        // The empty temp folder holds no mods, so no systems exist to tick.
        var pointers = server.Start(_temp);
        server.CreateEntities(3);

        Assert.Equal(0, pointers.TickSystems);
        Assert.Equal(Vector3.Zero, server.SingleQuery());
    }

    [Fact]
    public void Post_create_init_writes_mod_defaults_and_keeps_the_game_components()
    {
        using var server = new NativeServer();
        server.Start(null);
        server.CreateEntities(2);

        foreach (var id in server.EntityIds)
        {
            // For id 1 the expected Position is (1, 2, 3) and Hp is 30 + 20 = 50, beside the mod's
            // Regen default of 5.
            Assert.Equal(5f, server.Read<float>(id, "RegenComponent"));
            Assert.Equal(new Vector3(id, 2 * id, 3 * id), server.Read<TransformComponent>(id, "TransformComponent").Position);
            Assert.Equal(30 + 20 * id, server.Read<HpComponent>(id, "HpComponent").Hp);
        }
    }

    [Fact]
    public void Tick_raises_hp_up_to_the_maximum_inside_a_write_context_stamped_with_the_network_time()
    {
        using var server = new NativeServer();
        server.InitializeAot(null);
        ModHost.Services.RegisterSystem<ProbeSystem>();
        server.Initialize();
        server.CreateEntities(3);

        // Starting Hp is 50, 70 and 90 for the three entities, and each tick adds 5, giving 55, 75
        // and 95.
        server.Tick(1);
        Assert.Equal([55f, 75f, 95f], server.EntityIds.Select(id => server.Read<HpComponent>(id, "HpComponent").Hp));
        server.Tick(2);
        // After two more ticks the third entity would reach 105, so it is held at the maximum of
        // 100.
        Assert.Equal([65f, 85f, 100f], server.EntityIds.Select(id => server.Read<HpComponent>(id, "HpComponent").Hp));

        var seen = ModHost.Services.Resolve<ProbeSystem>().SeenDuringTick;
        Assert.Equal(server.Time, seen?.CurrentTime);
        Assert.True(seen?.AutoMarkApiOnWrite);
        // Once the tick has ended, no write context is left current.
        Assert.Null(ComponentWriteContext.Current);
    }

    [Fact]
    public void Interop_queries_read_and_write_the_native_components()
    {
        using var server = new NativeServer();
        server.Start(null);
        server.CreateEntities(3);

        // The centre of (1,2,3), (2,4,6) and (3,6,9) is (2,4,6).
        Assert.Equal(new Vector3(2, 4, 6), server.SingleQuery());
        server.DoubleQuery();
        // Each expected X equals that entity's starting Hp from 30 + 20 * id.
        Assert.Equal([new(50, 100, 0), new(70, 100, 0), new Vector3(90, 100, 0)],
            server.EntityIds.Select(id => server.Read<TransformComponent>(id, "TransformComponent").Position));
    }
}
