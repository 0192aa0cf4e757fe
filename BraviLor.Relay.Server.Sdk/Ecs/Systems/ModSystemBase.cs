namespace BraviLor.Relay.Server.Sdk.Ecs.Systems;

/// <summary>A system the native server ticks.</summary>
public abstract class ModSystemBase
{
    public abstract void Update(float deltaTime, float totalTime);
}
