/*
 * Declares ServerEventHeader as a struct with no fields, carrying no data.
 */
namespace BraviLor.Api.Multiplayer.Protocol;

public struct ServerEventHeader;
