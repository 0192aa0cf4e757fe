/*
 * Wraps a BeguilingChantState in an immutable event value whose equality depends only on that
 * state, so two events carrying the same state compare equal.
 */
using System;
using BraviLor.Api.Multiplayer.Mapping.Tags;
using WukongMp.Coop.Common;

namespace WukongMp.Api.ECS.GameEvents
{
    internal readonly struct BeguilingChantEvent(
        BeguilingChantState state)
        : IEquatable<BeguilingChantEvent>, IAlwaysPropagatesToGameOnly, IMappingContext<EmptyContext>
    {
        public readonly BeguilingChantState State = state;

        public bool Equals(BeguilingChantEvent other)
        {
            return State == other.State;
        }

        public override bool Equals(object obj)
        {
            return obj is BeguilingChantEvent other && Equals(other);
        }

        /// <summary>
        /// Hashes only the state, so equal events always produce equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return State.GetHashCode();
        }
    }
}
