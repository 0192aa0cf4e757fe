namespace BraviLor.Api.Multiplayer.Mapping.Tags;

/// <summary>Marks an event that is only passed on to the game.</summary>
public interface IAlwaysPropagatesToGameOnly;

/// <summary>Names the context an event is mapped with.</summary>
public interface IMappingContext<TContext>;

/// <summary>The context of events that need none.</summary>
public readonly struct EmptyContext;
