/*
 * Decides whether a connection request is accepted; by NotNullWhen, reason is non-null whenever it
 * returns false.
 */
using System.Diagnostics.CodeAnalysis;
using LiteNetLib;
using BraviLor.Api.Multiplayer.Client;

namespace BraviLor.Api.Multiplayer.Protocol;

internal delegate bool CanConnectDelegate(RelayConnectionOptions options, ConnectionRequest request, [NotNullWhen(false)] out DisconnectedReason? reason);
