using Friflo.Engine.ECS;

using BraviLor.Api.ECS.Registry;
using BraviLor.Api.Multiplayer.ECS.Components;

namespace BraviLor.Api.Multiplayer.ECS.Registry;
