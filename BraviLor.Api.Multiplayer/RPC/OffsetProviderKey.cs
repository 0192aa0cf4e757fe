/*
 * Enum with two keys, where Client is 0, the default value, and Server is 1.
 */
namespace BraviLor.Api.Multiplayer.RPC;

internal enum OffsetProviderKey
{
    Client,
    Server
}
