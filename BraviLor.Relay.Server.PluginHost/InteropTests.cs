/*
 * Lets native callers reach the ECS through UnmanagedCallersOnly entries, each forwarding to a
 * managed twin. The managed queries resolve EcsApi from ModHost.Services, while the pointer
 * variant reads component arrays passed in a raw buffer.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using BraviLor.Api.Multiplayer.Interop;
using BraviLor.Relay.Server.Sdk.Ecs;
using BraviLor.Wukong.Common.ECS.Components;

namespace BraviLor.Relay.Server.PluginHost;

public class InteropTests
{
    [UnmanagedCallersOnly]
    public static void ExecuteDoubleQueryUnmanaged() => ExecuteDoubleQueryManaged();
    public static void ExecuteDoubleQueryManaged()
    {
        // The callback gets refs, so assigning t.Position writes into the stored component.
        ModHost.Services.Resolve<EcsApi>().Query<TransformComponent, HpComponent>((ref TransformComponent t, ref HpComponent hp) =>
        {
            t.Position = new Vector3()
            {
                X = hp.Hp,
                Y = hp.HpMaxBase,
                Z = 0f
            };
        });
    }
    
    [UnmanagedCallersOnly]
    public static Vector3 ExecuteSingleQueryUnmanaged() => ExecuteSingleQueryManaged();

    public static Vector3 ExecuteSingleQueryManaged()
    {
        Vector3 centerOfMass = new Vector3();
        int count = 0;
        
        ModHost.Services.Resolve<EcsApi>().Query<TransformComponent>((ref TransformComponent t) =>
        {
            centerOfMass += t.Position;
            count++;
        });
        
        // With no matches, count stays 0 and the zero vector is returned instead of dividing;
        // positions (2,0,0) and (4,0,0) average to (3,0,0).
        if (count > 0)
            return centerOfMass / count;
        
        return centerOfMass;
    }
    
    [UnmanagedCallersOnly]
    public static unsafe void IteratePositionsUnmanaged(void* buffer) => IteratePositionsManaged(Unsafe.AsRef<Chunks2>(buffer));
    
    public static unsafe void IteratePositionsManaged(Chunks2 chunks)
    {
        var transforms = new Span<TransformComponent>((void*)chunks.Chunk1, chunks.Length1);
        var hps = new Span<HpComponent>((void*)chunks.Chunk2, chunks.Length2);

        // sum positions
        Vector3 sumOfPositions = new Vector3();
        float sumOfHp = 0f;
        // The bound comes from transforms alone, so Length2 must be at least Length1, or hps[i]
        // throws.
        for (int i = 0; i < transforms.Length; i++)
        {
            sumOfPositions += transforms[i].Position;
            sumOfHp += hps[i].Hp;
        }
        Console.WriteLine($"Sum of positions: {sumOfPositions}, Sum of HP: {sumOfHp}");
    }
}
