/*
 * Counterpart of AddServerRpcMessageHandlerDelegate, with the same message code and handler
 * parameters.
 */
using BraviLor.Api.Multiplayer.Protocol.Enums;

namespace BraviLor.Api.Multiplayer.Interop;

internal delegate void RemoveServerRpcMessageHandlerDelegate(RelayMessageCode eventCode, ServerRpcHandlerDelegate handler);
