using System.Numerics;
using Friflo.Engine.ECS;

namespace BraviLor.Wukong.Common.ECS.Components;

/// <summary>The game's own components; the native side reads them in this layout.</summary>
public struct TransformComponent : IComponent
{
    public Vector3 Position;
}

public struct HpComponent : IComponent
{
    public float Hp;
    public float HpMaxBase;
}
