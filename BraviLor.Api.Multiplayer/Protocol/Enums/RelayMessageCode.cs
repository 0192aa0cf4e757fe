/*
 * Declares RelayMessageCode, an enum backed by ushort that names no values.
 */
namespace BraviLor.Api.Multiplayer.Protocol.Enums;

public enum RelayMessageCode : ushort { }
