/*
 * Declares ServerEventsApi, whose internal constructor takes native pointers and services but
 * stores none of them.
 */
using Microsoft.Extensions.Logging;
using BraviLor.Api.Multiplayer.ConflictResolution;
using BraviLor.Relay.Server.Sdk.Ecs;
using BraviLor.Relay.Server.Sdk.Interop;

namespace BraviLor.Relay.Server.Sdk.Events;

public class ServerEventsApi
{
    internal ServerEventsApi(ServerEventsPointers pointers, EcsApi ecs, INetworkTime networkTime, IChangeTrackingStore changeStore, ILogger logger)
    {
    }
}
