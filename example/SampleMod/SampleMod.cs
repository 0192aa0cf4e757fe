// A sample server mod package: the input the relay-server stand-in loads.
using System;
using BraviLor.Api.ECS.Registry;
using BraviLor.Api.Multiplayer.ECS.Components;
using BraviLor.Relay.Server.Sdk;
using BraviLor.Relay.Server.Sdk.Ecs;
using BraviLor.Relay.Server.Sdk.Ecs.Components;
using BraviLor.Relay.Server.Sdk.Ecs.Systems;
using BraviLor.Wukong.Common.ECS.Components;

namespace SampleMod;

/// <summary>Health regained per second.</summary>
public struct RegenComponent : INetworkedComponent
{
    public float PerSecond;
}

public class SampleServerMod : ServerModBase
{
    public override void InitializeAot(ComponentRegistry registry) => registry.RegisterComponent<RegenComponent>();

    public override void Initialize(IServerDependencyContainer services, string modDirectory)
    {
        services.RegisterSingleton<IArchetypeRegistration, RegenArchetypeRegistration>();
        services.RegisterSystem<RegenSystem>();
    }
}

/// <summary>Entities that have a position and health and regain 5 health a second.</summary>
public class RegenArchetypeRegistration : IArchetypeRegistration
{
    public void Register(IArchetypeRegistry registry) =>
        registry.RegisterArchetype(new ArchetypeBuilder()
            .Add<TransformComponent>()
            .Add<HpComponent>()
            .Add(new RegenComponent { PerSecond = 5 }));
}

/// <summary>Raises each Hp by PerSecond x deltaTime, never past HpMaxBase.</summary>
public class RegenSystem(EcsApi ecs) : ModSystemBase
{
    public override void Update(float deltaTime, float totalTime) =>
        ecs.Query((ref HpComponent hp, ref RegenComponent regen) =>
        {
            if (hp.Hp < hp.HpMaxBase)
                hp.Hp = Math.Min(hp.Hp + regen.PerSecond * deltaTime, hp.HpMaxBase);
        });
}
