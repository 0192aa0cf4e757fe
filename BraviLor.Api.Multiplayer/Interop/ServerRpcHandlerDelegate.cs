/*
 * Handler signature that receives a server event header and a raw payload pointer with its size.
 */
using BraviLor.Api.Multiplayer.Protocol;

namespace BraviLor.Api.Multiplayer.Interop;

internal unsafe delegate void ServerRpcHandlerDelegate(ServerEventHeader header, byte* data, int size);
