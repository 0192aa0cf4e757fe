/*
 * Holds, as read-only fields, the two time values, the auto-mark flag and the change-tracking
 * store that a component write uses together.
 */
namespace BraviLor.Api.Multiplayer;

public struct ComponentWriteState
{
    public readonly uint CurrentTime;
    public readonly uint LastObservedTime;
    public readonly bool AutoMarkApiOnWrite;
    public readonly ConflictResolution.IChangeTrackingStore ConflictResolver;

    /// <summary>
    /// The flag comes first here, before the two times, which is not the field order, so positional
    /// arguments must follow this order.
    /// </summary>
    public ComponentWriteState(bool autoMarkApiOnWrite, uint currentTime, uint lastObservedTime, ConflictResolution.IChangeTrackingStore conflictResolver)
    {
        AutoMarkApiOnWrite = autoMarkApiOnWrite;
        CurrentTime = currentTime;
        LastObservedTime = lastObservedTime;
        ConflictResolver = conflictResolver;
    }
}
