using BraviLor.Api.Multiplayer.ConflictResolution;
using BraviLor.Api.Multiplayer.Serialization;
using BraviLor.Relay.Server.Sdk.Interop;

namespace BraviLor.Relay.Server.Sdk.Rpc;

public class RpcApi
{
    internal RpcApi(RpcApiPointers pointers, INetworkTime networkTime, IChangeTrackingStore changeStore)
    {
    }
}

/// <summary>Base of RPC handler objects; the container sets Rpc and Serializer when it makes one.</summary>
public abstract class ServerRpcHandlersBase
{
    public RpcApi Rpc { get; set; } = null!;
    public IRelaySerializer Serializer { get; set; } = null!;
}
