/*
 * Signature for registering a server RPC handler under a relay message code.
 */
using BraviLor.Api.Multiplayer.Protocol.Enums;

namespace BraviLor.Api.Multiplayer.Interop;

internal delegate void AddServerRpcMessageHandlerDelegate(RelayMessageCode eventCode, ServerRpcHandlerDelegate handler);
