namespace BraviLor.Api.Idents;

/// <summary>Id the native side gives a registered archetype; a dictionary key.</summary>
public readonly record struct ArchetypeId(int Value);

public readonly struct AreaId;

public readonly struct PlayerId;

public readonly struct CellId;

public readonly struct FullCellId;
