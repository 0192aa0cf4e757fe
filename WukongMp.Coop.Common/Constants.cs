namespace WukongMp.Coop.Common;

/// <summary>
/// Slot ids, asset paths and limits used by both host and clients, so each side must be built with
/// the same values.
/// </summary>
public static class Constants
{
    // When archive ID is set to -1, the game automatically loads the most recent
    // save for the current character name. Hooking this function is a workaround
    // for this behavior.
    public const int NewCharacterArchiveId = 1;

    // Solo archive slot of the game. Every player stays in the save that corresponds to the
    // host's solo slot and uploading/downloading the saves for each individual player is not
    // feasible. By loading this save to a different archive slot than the solo slot, there are
    // no overwrites.
    public const int CoopWorldArchiveId = 8;
    /// <summary>
    /// File name of the world save loaded into CoopWorldArchiveId.
    /// </summary>
    public const string CoopWorldArchiveName = "world.sav";

    public const string PlayerMarkerPath = "/Game/Mods/WukongMod/BP_PlayerMarker.BP_PlayerMarker_C";

    /// <summary>
    /// Player archive slot, kept apart from the solo slot and from CoopWorldArchiveId so loading
    /// co-op data never overwrites another slot.
    /// </summary>
    public const int CoopPlayerArchiveId = 7;

    /// <summary>
    /// Float values differing by less than this are treated as equal, so small drift from syncing
    /// does not count as a change.
    /// </summary>
    public const float FloatComparisonTolerance = 0.1f;

    // When threads are not synchronized, a 10+ threaded client spams the host enough
    // to freeze since there is no rate-limiting.
    public const int MaxPlayers = 10;

    // Yin Tiger first fight: InitBossDashBrain(self, camp=3, challenge_failed_sequence_id=31100103).
    // This is the cutscene sequence played ONLY when the player DIES in the fight. The retry
    // prompt does not fire when the player escapes with White Tiger (camp==2) — game uses
    // PlayDestroyVanity / NotifyDestroy instead.
    public const int YinTigerChallengeFailedSequenceId = 31100103;
}
