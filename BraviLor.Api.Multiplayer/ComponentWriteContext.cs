using System;
using BraviLor.Api.Multiplayer.ConflictResolution;

namespace BraviLor.Api.Multiplayer;

/// <summary>The write state of the current thread's component writes; null outside any scope.</summary>
public static class ComponentWriteContext
{
    [ThreadStatic]
    private static ComponentWriteState? _current;

    public static ComponentWriteState? Current => _current;

    /// <summary>Server writes stamped with currentTime until the returned scope is disposed.</summary>
    public static IDisposable EnterServerAuthoring(uint currentTime, IChangeTrackingStore store)
    {
        var scope = new Scope(_current);
        _current = new ComponentWriteState(true, currentTime, currentTime, store);
        return scope;
    }

    private sealed class Scope(ComponentWriteState? previous) : IDisposable
    {
        public void Dispose() => _current = previous;
    }
}
