// Stand-in for the Friflo.Engine.ECS library (not served by the registry): only the types this
// project names.
using System;

namespace Friflo.Engine.ECS
{
    /// <summary>Marker for a struct that is stored as an entity component.</summary>
    public interface IComponent { }

    /// <summary>A component that links to another entity.</summary>
    public interface ILinkComponent : IComponent { }

    /// <summary>A component whose value is indexed, so entities can be found by it.</summary>
    public interface IIndexedComponent<out TValue> : IComponent
    {
        TValue GetIndexedValue();
    }

    /// <summary>A handle to an entity.</summary>
    public struct Entity { }
}

namespace Friflo.Json.Fliox
{
    /// <summary>Leaves a field out of serialization.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class IgnoreAttribute : Attribute { }
}
