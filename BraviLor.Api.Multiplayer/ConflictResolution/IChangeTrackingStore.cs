/*
 * Returns change components by reference for an integer id, so callers edit stored data in place.
 */
using Friflo.Engine.ECS;

namespace BraviLor.Api.Multiplayer.ConflictResolution;

public interface IChangeTrackingStore
{
    ref T GetChangeComponent<T>(int id) where T : struct, IComponent;
}
