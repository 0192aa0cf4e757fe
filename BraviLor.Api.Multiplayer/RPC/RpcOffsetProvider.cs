namespace BraviLor.Api.Multiplayer.RPC;

/// <summary>Hands out consecutive blocks of RPC opcodes, one block per contract set.</summary>
public class RpcOffsetProvider
{
    private ushort _next;

    /// <summary>Returns the base of the next block of count opcodes: 0 first.</summary>
    public ushort GetNextOffset(byte count)
    {
        var offset = _next;
        _next += count;
        return offset;
    }
}
