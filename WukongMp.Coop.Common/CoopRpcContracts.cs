using BraviLor.Api.Multiplayer;

namespace WukongMp.Coop.Common;

/// <summary>
/// Sent as a byte through BeguilingChant, so values must stay within byte range and match on host
/// and clients.
/// </summary>
public enum BeguilingChantState : byte
{
    ///<summary>
    /// Not active
    ///</summary>
    Inactive = 0x0,
    ///<summary>
    /// Player has gotten close enough, and the 3 second confirmation window has started
    ///</summary>
    Warning = 0x1,
    ///<summary>
    /// All players confirmed and boss has entered its beguiling phase
    ///</summary>
    Active = 0x2,
}

/// <summary>
/// Empty bodies: each method only declares the name, direction and arguments of a remote call.
/// </summary>
[ServerRpcContracts]
public static class CoopRpcContracts
{
    [ServerToClient]
    public static void BeguilingChant(byte state)
    {
    }

    /// <summary>
    /// Boss health scaling as a percentage; the host answers with BossHpScaleConfirm.
    /// </summary>
    [ClientToServer]
    public static void ScaleBossHp(int scalingPercent)
    {
    }

    [ServerToClient]
    public static void BossHpScaleConfirm(int scalingPercent, int players)
    {
    }
}
