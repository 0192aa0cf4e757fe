using BraviLor.Api.Multiplayer.ConflictResolution;
using BraviLor.Relay.Server.Sdk.Interop;

namespace BraviLor.Relay.Server.Sdk.Players;

public class PlayerApi
{
    /// <summary>
    /// The constructor takes pointers, network time and a change store, and keeps none.
    /// </summary>
    internal PlayerApi(PlayerApiPointers pointers, INetworkTime networkTime, IChangeTrackingStore changeStore)
    {
    }
}
