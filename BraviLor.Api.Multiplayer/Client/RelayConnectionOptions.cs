/*
 * Declares RelayConnectionOptions as a class with no members.
 */
namespace BraviLor.Api.Multiplayer.Client;

public class RelayConnectionOptions;
