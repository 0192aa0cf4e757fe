/*
 * Declares a second contract set, then checks each manifest's event count and the offsets assigned
 * during InitializeAot.
 */
using BraviLor.Api.Multiplayer;
using RelayServer;
using Xunit;

namespace BraviLor.Tests;

/// <summary>A second contract set, so the generator makes a manifest for this namespace too.</summary>
[ServerRpcContracts]
public static class TestRpcContracts
{
    [ServerToClient]
    public static void Ping() { }

    [ClientToServer]
    public static void Pong() { }

    /// <summary>
    /// Has no direction attribute, so it is left out, and this set's count is 2.
    /// </summary>
    public static void NotAnEvent() { }
}

public class RpcManifestTests
{
    [Fact]
    public void Contract_sets_get_consecutive_offsets_in_ordinal_id_order()
    {
        Assert.Equal("WukongMp.Coop.Common", WukongMp.Coop.Common.ServerRpcManifest.Id);
        Assert.Equal(3, WukongMp.Coop.Common.ServerRpcManifest.TotalEventCount);
        Assert.Equal(2, ServerRpcManifest.TotalEventCount);

        using var server = new NativeServer();
        server.InitializeAot(null);

        // This set's id sorts first in ordinal order, so it starts at 0 and the next set starts
        // right after its two events, at 2.
        Assert.Equal(0, ServerRpcManifest.Offset);
        Assert.Equal(2, WukongMp.Coop.Common.ServerRpcManifest.Offset);
    }
}
