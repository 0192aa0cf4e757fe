/*
 * Gives the current time as an unsigned 32-bit value.
 */
namespace BraviLor.Api.Multiplayer.ConflictResolution;

internal interface INetworkTime
{ 
    uint GetCurrentTime();
}
