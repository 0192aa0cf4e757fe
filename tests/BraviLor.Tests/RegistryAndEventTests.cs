/*
 * Checks that CustomComponentNetworkRegistry passes its component types to a network registry in
 * the order they were registered, each with ReliableOrdered delivery, and that it rejects
 * registering a type again. Also checks that BeguilingChantEvent equality and hashing depend only
 * on its state.
 */
using System;
using System.Collections.Generic;
using LiteNetLib;
using BraviLor.Api.Multiplayer.ECS.Components;
using BraviLor.Api.Multiplayer.ECS.Registry;
using WukongMp.Api.ECS.GameEvents;
using WukongMp.Coop.Common;
using Xunit;

namespace BraviLor.Tests;

public class RegistryAndEventTests
{
    private struct Position : INetworkedComponent;
    private struct Velocity : INetworkedComponent;

    private sealed class RecordingNetworkRegistry : INetworkedComponentRegistry
    {
        /// <summary>
        /// Records every call in order, so the assertion can compare the whole sequence.
        /// </summary>
        public readonly List<(Type, DeliveryMethod)> Registered = new();
        public void RegisterComponent(Type componentType, DeliveryMethod deliveryMethod) => Registered.Add((componentType, deliveryMethod));
    }

    [Fact]
    public void CustomComponentNetworkRegistry_hands_each_type_on_reliable_ordered_and_refuses_a_second_registration()
    {
        var registry = new CustomComponentNetworkRegistry();
        registry.RegisterComponent<Position>().RegisterComponent<Velocity>();
        var network = new RecordingNetworkRegistry();

        registry.Register(network);

        Assert.Equal([(typeof(Position), DeliveryMethod.ReliableOrdered), (typeof(Velocity), DeliveryMethod.ReliableOrdered)], network.Registered);
        // Position was already registered above, so registering it again throws.
        Assert.Throws<InvalidOperationException>(() => registry.RegisterComponent<Position>());
    }

    [Fact]
    public void BeguilingChantEvent_is_equal_by_state_only()
    {
        var warning = new BeguilingChantEvent(BeguilingChantState.Warning);

        Assert.True(warning.Equals((object)new BeguilingChantEvent(BeguilingChantState.Warning)));
        Assert.Equal(warning.GetHashCode(), new BeguilingChantEvent(BeguilingChantState.Warning).GetHashCode());
        Assert.False(warning.Equals(new BeguilingChantEvent(BeguilingChantState.Active)));
        // A bare enum value is not equal, even when it matches the event's state.
        Assert.False(warning.Equals((object)BeguilingChantState.Warning));
    }
}
