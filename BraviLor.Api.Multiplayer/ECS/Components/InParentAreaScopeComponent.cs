/*
 * Links an entity to its parent area-scope entity, which GetIndexedValue returns as the index key.
 */
using Friflo.Engine.ECS;
using Friflo.Json.Fliox;

namespace BraviLor.Api.Multiplayer.ECS.Components;

internal struct InParentAreaScopeComponent : ILinkComponent, IIndexedComponent<Entity>
{
    /// <summary>
    /// Fliox's Ignore attribute leaves this entity out of JSON serialization.
    /// </summary>
    [Ignore] public Entity ParentAreaScopeEntity;

    public InParentAreaScopeComponent(Entity parentAreaScopeEntity)
    {
        ParentAreaScopeEntity = parentAreaScopeEntity;
    }

    public Entity GetIndexedValue()
    {
        return ParentAreaScopeEntity;
    }
}
