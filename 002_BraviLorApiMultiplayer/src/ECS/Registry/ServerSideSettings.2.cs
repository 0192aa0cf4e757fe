namespace BraviLor.Api.Multiplayer.ECS.Registry;
