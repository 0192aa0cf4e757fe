/*
 * Lets callers register networked struct components, with each call returning a registry for
 * chaining.
 */
using BraviLor.Api.Multiplayer.ECS.Components;

namespace BraviLor.Api.Multiplayer.ECS.Registry;

public interface IComponentRegistry
{
    IComponentRegistry RegisterComponent<T>() where T : struct, INetworkedComponent;
}
