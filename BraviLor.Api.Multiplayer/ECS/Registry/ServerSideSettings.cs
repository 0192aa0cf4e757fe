/*
 * Holds one immutable flag that tells server-side setup from client setup, with a named factory
 * for each.
 */
namespace BraviLor.Api.Multiplayer.ECS.Registry;

internal class ServerSideSettings
{
    public readonly bool IsServerSide;

    public ServerSideSettings(bool isServerSide)
    {
        IsServerSide = isServerSide;
    }
    public static ServerSideSettings Client() => new(false);
    public static ServerSideSettings ServerSide() => new(true);
}
