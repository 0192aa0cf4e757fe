using System;

namespace BraviLor.Api.Multiplayer;

/// <summary>Marks a static class whose methods declare one set of RPC contracts.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class ServerRpcContractsAttribute : Attribute;

/// <summary>A remote call the server sends to clients.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ServerToClientAttribute : Attribute;

/// <summary>A remote call a client sends to the server.</summary>
[AttributeUsage(AttributeTargets.Method)]
public sealed class ClientToServerAttribute : Attribute;
