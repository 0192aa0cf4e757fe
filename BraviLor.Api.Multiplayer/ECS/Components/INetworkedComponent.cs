using Friflo.Engine.ECS;

namespace BraviLor.Api.Multiplayer.ECS.Components;

/// <summary>A component that is synchronized over the network.</summary>
public interface INetworkedComponent : IComponent;
