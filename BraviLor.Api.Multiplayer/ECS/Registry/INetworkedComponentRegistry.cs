using System;
using LiteNetLib;

namespace BraviLor.Api.Multiplayer.ECS.Registry;

/// <summary>Hands networked component types to the network registry.</summary>
public interface INetworkedComponentRegistration
{
    void Register(INetworkedComponentRegistry registry);
}

public interface INetworkedComponentRegistry
{
    void RegisterComponent(Type componentType, DeliveryMethod deliveryMethod);
}
