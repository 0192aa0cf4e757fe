/*
 * Signature returning a raw component pointer for an entity id and a component type.
 */
namespace BraviLor.Api.Multiplayer.Interop;

internal delegate nint GetComponentPointerDelegate(int entityId, int componentType);
