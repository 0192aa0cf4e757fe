/*
 * Byte-backed disconnect reasons; Unknown is 0, the default value, and the later members count up
 * from it.
 */
namespace BraviLor.Api.Multiplayer.Protocol;

public enum DisconnectedReason : byte
{
    Unknown,
    Timeout,
    ClientDisconnected,
    IncompatibleVersion,
    ExpiredTicket,
    AlreadyConnected,
    ServerFull,
    Kicked,
    Banned
}
