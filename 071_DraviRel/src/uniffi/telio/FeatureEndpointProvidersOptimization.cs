/*
 * Holds two flags as an immutable record and carries them across the foreign-function boundary as
 * a byte stream. The record gives value equality, hashing, printing, positional deconstruction and
 * a copy constructor that backs with-expressions. The converter turns an instance into stream
 * bytes and back. Write emits the STUN flag and then the UPnP flag, and Read consumes them in the
 * same order, so reordering either pair of calls would swap the two flags on decode.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace uniffi.telio {
    internal record FeatureEndpointProvidersOptimization : IEquatable<FeatureEndpointProvidersOptimization>
    {
        private readonly bool _optimizeDirectUpgradeStun;
        private readonly bool _optimizeDirectUpgradeUpnp;
        public FeatureEndpointProvidersOptimization(bool optimizeDirectUpgradeStun, bool optimizeDirectUpgradeUpnp)
        {
            _optimizeDirectUpgradeStun = optimizeDirectUpgradeStun;
            _optimizeDirectUpgradeUpnp = optimizeDirectUpgradeUpnp;
        }
        /// <summary>
        /// Equals checks this type before any field, so an instance of a type derived from this
        /// record never equals a plain instance, even when both flags match.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get
            {
                return typeof(FeatureEndpointProvidersOptimization);
            }
        }
        public bool optimizeDirectUpgradeStun
        {
            get
            {
                return _optimizeDirectUpgradeStun;
            }
            init
            {
                _optimizeDirectUpgradeStun = value;
            }
        }
        public bool optimizeDirectUpgradeUpnp
        {
            get
            {
                return _optimizeDirectUpgradeUpnp;
            }
            init
            {
                _optimizeDirectUpgradeUpnp = value;
            }
        }
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("FeatureEndpointProvidersOptimization");
            builder.Append(" { ");
            // PrintMembers returns true once it has written the members, which adds the space
            // before the closing brace; new(true, false) prints as
            // "FeatureEndpointProvidersOptimization { optimizeDirectUpgradeStun = True,
            // optimizeDirectUpgradeUpnp = False }".
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }
        protected virtual bool PrintMembers(System.Text.StringBuilder builder)
        {
            // Throws InsufficientExecutionStackException instead of overflowing the stack if
            // printing recurses too deeply.
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("optimizeDirectUpgradeStun = ");
            builder.Append(optimizeDirectUpgradeStun.ToString());
            builder.Append(", optimizeDirectUpgradeUpnp = ");
            builder.Append(optimizeDirectUpgradeUpnp.ToString());
            return true;
        }
        public override int GetHashCode()
        {
            // Folds the contract type's hash and then each flag, in declaration order, by
            // multiply-then-add with one fixed constant; a bool hashes to 1 for true and 0 for
            // false, so the field order matters and equal records give equal hashes.
            return (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(_optimizeDirectUpgradeStun)) * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(_optimizeDirectUpgradeUpnp);
        }

        public virtual bool Equals(FeatureEndpointProvidersOptimization? other)
        {
            // The identity check short-circuits; otherwise a null argument, a different
            // EqualityContract or any differing flag gives false.
            return ((object)this == (object?)other) || ((((object?)other != null) && (EqualityContract == other.EqualityContract)) && (EqualityComparer<bool>.Default.Equals(_optimizeDirectUpgradeStun, other._optimizeDirectUpgradeStun) && EqualityComparer<bool>.Default.Equals(_optimizeDirectUpgradeUpnp, other._optimizeDirectUpgradeUpnp)));
        }
        /// <summary>
        /// Backs with-expressions: x with { optimizeDirectUpgradeUpnp = true } runs this copy and
        /// then the init accessor, leaving x unchanged.
        /// </summary>
        protected FeatureEndpointProvidersOptimization(FeatureEndpointProvidersOptimization original)
        {
            _optimizeDirectUpgradeStun = original._optimizeDirectUpgradeStun;
            _optimizeDirectUpgradeUpnp = original._optimizeDirectUpgradeUpnp;
        }
        /// <summary>
        /// Lets callers write var (stun, upnp) = value; the out parameters follow the constructor's
        /// order.
        /// </summary>
        public void Deconstruct(out bool optimizeDirectUpgradeStun, out bool optimizeDirectUpgradeUpnp)
        {
            optimizeDirectUpgradeStun = this.optimizeDirectUpgradeStun;
            optimizeDirectUpgradeUpnp = this.optimizeDirectUpgradeUpnp;
        }
    }

    /// <summary>
    /// A single static INSTANCE is shared; the converter keeps no state of its own.
    /// </summary>
    internal class FfiConverterTypeFeatureEndpointProvidersOptimization: FfiConverterRustBuffer<FeatureEndpointProvidersOptimization> {
        public static FfiConverterTypeFeatureEndpointProvidersOptimization INSTANCE = new FfiConverterTypeFeatureEndpointProvidersOptimization();

        /// <summary>
        /// C# evaluates arguments left to right, so the first boolean taken from the stream becomes
        /// optimizeDirectUpgradeStun and the second becomes optimizeDirectUpgradeUpnp.
        /// </summary>
        public override FeatureEndpointProvidersOptimization Read(BigEndianStream stream) {
            return new FeatureEndpointProvidersOptimization(
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Adds the sizes the boolean converter reports for exactly the two fields that Write
        /// emits; this sum and Write must cover the same fields.
        /// </summary>
        public override int AllocationSize(FeatureEndpointProvidersOptimization value) {
            return FfiConverterBoolean.INSTANCE.AllocationSize(value.optimizeDirectUpgradeStun) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.optimizeDirectUpgradeUpnp);
        }

        public override void Write(FeatureEndpointProvidersOptimization value, BigEndianStream stream) {
            FfiConverterBoolean.INSTANCE.Write(value.optimizeDirectUpgradeStun, stream);
            FfiConverterBoolean.INSTANCE.Write(value.optimizeDirectUpgradeUpnp, stream);
        }
    }
}
