/*
 * Declares the cdecl function-pointer signatures used to call into a native host and to be called
 * back by it. They cover world queries that report matching chunks through ChunkCallback, reading
 * a component slot, creating and deleting entities, parent-child links, the current time, and a
 * server event stream. Entities cross the boundary as int ids. Server events arrive as a kind
 * together with a payload struct that holds player, area, cell, entity id and disconnect reason
 * fields.
 */
using System.Runtime.InteropServices;

using LiteNetLib;

using BraviLor.Api.Idents;


namespace BraviLor.Api.Multiplayer.Interop;

// ---------- World queries ----------
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void QueryDelegate(
    int* componentIds, int n, ChunkCallback cb);


// ---------- Entity creation / deletion ----------
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal unsafe delegate void GetComponentSlotDelegate(int entityId, int componentType, ComponentSlot* slot);
/// <summary>
/// The override flag is a byte, so it has a fixed one-byte size across the native boundary, next to
/// the PlayerId it qualifies.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int CreateNetworkedAreaEntityDelegate(
    ArchetypeId archetype, AreaId areaId,
    byte hasOwnerOverride, PlayerId ownerOverride);
/// <summary>
/// Creates an entity from an archetype alone, with no area, player, cell or owner arguments.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int CreateLocalEntityDelegate(ArchetypeId archetype);
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int CreateNetworkedPlayerEntityDelegate(ArchetypeId archetype, PlayerId playerId, byte hasOwnerOverride, PlayerId ownerOverride);
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int CreateNetworkedCellEntityDelegate(ArchetypeId archetype, FullCellId cellId, byte hasOwnerOverride, PlayerId ownerOverride);
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int DeleteEntityTreeDelegate(int entityId);
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate void ServerEventHandlerDelegate(ServerEventKind kind, ServerEventPayload payload);
/// <summary>
/// Backed by byte, and the explicit values fix the numbers native code sees, so members must keep
/// their values.
/// </summary>
internal enum ServerEventKind : byte
{
    PlayerConnected = 0,
    PlayerDisconnected = 1,
    AreaCreated = 2,
    AreaDeleted = 3,
    PlayerJoinedArea = 4,
    PlayerLeftArea = 5,
    CellCreated = 6,
    CellDeleted = 7,
    PlayerActivatedCell = 8,
    PlayerDeactivatedCell = 9,
    WorldEntityCreated = 10,
}

/// <summary>
/// Has no layout attribute, so as a C# struct it marshals with the default sequential field order.
/// </summary>
public struct ServerEventPayload
{
    public PlayerId Player;
    public AreaId Area;
    public CellId Cell;
    public int EntityId;
    public DisconnectReason Reason;
}

/// <summary>
/// The same handler type is used to subscribe and to unsubscribe. The managed delegate must stay
/// referenced while native code holds a pointer to it, or the garbage collector can reclaim it.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate void SubscribeServerEventsDelegate(ServerEventHandlerDelegate handler);
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate void UnsubscribeServerEventsDelegate(ServerEventHandlerDelegate handler);
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int DeleteNetworkedEntityDelegate(int entityId);


// ---------- Hierarchy ----------
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int SetParentDelegate(int childId, int parentId);
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int GetParentDelegate(int childId);
/// <summary>
/// Receives an unmanaged buffer as a raw nint, along with the number of entries it has room for.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate int GetChildrenDelegate(int parentId, nint buffer, int capacity);

// ---------- Time ----------
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
internal delegate uint GetCurrentTimeDelegate();


/// <summary>
/// Public, unlike the other delegates here, so code outside this assembly can use it with the
/// archetype and the new entity id.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
public delegate void PostCreateEntityInitDelegate(
    ArchetypeId archetype, int entityId);
