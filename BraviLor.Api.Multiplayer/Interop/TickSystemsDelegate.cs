/*
 * Public signature for ticking systems, given a delta time and a total time as floats.
 */
namespace BraviLor.Api.Multiplayer.Interop;

public delegate void TickSystemsDelegate(float deltaTime, float totalTime);
