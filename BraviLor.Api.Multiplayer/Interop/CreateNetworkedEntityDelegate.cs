/*
 * Signature that creates a networked entity from an archetype and returns an int.
 */
using BraviLor.Api.Idents;

namespace BraviLor.Api.Multiplayer.Interop;

internal delegate int CreateNetworkedEntityDelegate(ArchetypeId archetype);
