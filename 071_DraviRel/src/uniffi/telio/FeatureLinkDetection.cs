/*
 * Holds link-detection settings, a round-trip time in seconds and a flag, as an immutable record
 * with value equality, hashing, printing, deconstruction and with-expression copies. It converts
 * them to and from a byte stream through the UInt64 and boolean converters. Write emits rttSeconds
 * before useForDowngrade, and Read consumes them in that same order, so the two stay in step.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace uniffi.telio {
    internal record FeatureLinkDetection : IEquatable<FeatureLinkDetection>
    {
        /// <summary>
        /// Unsigned 64-bit, so negative times cannot be stored and zero is allowed; the value
        /// travels through the UInt64 converter unchanged.
        /// </summary>
        private readonly ulong _rttSeconds;
        private readonly bool _useForDowngrade;
        public FeatureLinkDetection(ulong rttSeconds, bool useForDowngrade)
        {
            _rttSeconds = rttSeconds;
            _useForDowngrade = useForDowngrade;
        }
        /// <summary>
        /// Equality compares this type first, so a derived record never equals a plain instance
        /// with the same values.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get
            {
                return typeof(FeatureLinkDetection);
            }
        }
        public ulong rttSeconds
        {
            get
            {
                return _rttSeconds;
            }
            init
            {
                _rttSeconds = value;
            }
        }
        public bool useForDowngrade
        {
            get
            {
                return _useForDowngrade;
            }
            init
            {
                _useForDowngrade = value;
            }
        }
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("FeatureLinkDetection");
            builder.Append(" { ");
            if (PrintMembers(builder))
            {
                builder.Append(' ');
            }
            builder.Append('}');
            return builder.ToString();
        }
        protected virtual bool PrintMembers(System.Text.StringBuilder builder)
        {
            RuntimeHelpers.EnsureSufficientExecutionStack();
            builder.Append("rttSeconds = ");
            // Prints the plain number; new(5, true) prints as "FeatureLinkDetection { rttSeconds =
            // 5, useForDowngrade = True }".
            builder.Append(rttSeconds.ToString());
            builder.Append(", useForDowngrade = ");
            builder.Append(useForDowngrade.ToString());
            return true;
        }
        public override int GetHashCode()
        {
            // Folds the contract hash, then the ulong's hash, then the flag's hash by
            // multiply-then-add with one fixed constant; equal records always give equal hashes.
            return (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<ulong>.Default.GetHashCode(_rttSeconds)) * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(_useForDowngrade);
        }

        public virtual bool Equals(FeatureLinkDetection? other)
        {
            // The number compares first and the flag second, and any difference gives false; for
            // example, (5, true) and (5, false) are unequal.
            return ((object)this == (object?)other) || ((((object?)other != null) && (EqualityContract == other.EqualityContract)) && (EqualityComparer<ulong>.Default.Equals(_rttSeconds, other._rttSeconds) && EqualityComparer<bool>.Default.Equals(_useForDowngrade, other._useForDowngrade)));
        }
        /// <summary>
        /// Backs with-expressions: x with { rttSeconds = 10 } copies x and then replaces the time,
        /// leaving x unchanged.
        /// </summary>
        protected FeatureLinkDetection(FeatureLinkDetection original)
        {
            _rttSeconds = original._rttSeconds;
            _useForDowngrade = original._useForDowngrade;
        }
        /// <summary>
        /// Lets callers write var (rtt, downgrade) = value, in constructor order.
        /// </summary>
        public void Deconstruct(out ulong rttSeconds, out bool useForDowngrade)
        {
            rttSeconds = this.rttSeconds;
            useForDowngrade = this.useForDowngrade;
        }
    }

    internal class FfiConverterTypeFeatureLinkDetection: FfiConverterRustBuffer<FeatureLinkDetection> {
        public static FfiConverterTypeFeatureLinkDetection INSTANCE = new FfiConverterTypeFeatureLinkDetection();

        /// <summary>
        /// The eight-byte-wide time is read before the flag, so the flag comes from whatever
        /// follows the UInt64 encoding.
        /// </summary>
        public override FeatureLinkDetection Read(BigEndianStream stream) {
            return new FeatureLinkDetection(
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Adds the sizes the UInt64 and boolean converters report for the same two fields that
        /// Write emits.
        /// </summary>
        public override int AllocationSize(FeatureLinkDetection value) {
            return FfiConverterUInt64.INSTANCE.AllocationSize(value.rttSeconds) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.useForDowngrade);
        }

        public override void Write(FeatureLinkDetection value, BigEndianStream stream) {
            FfiConverterUInt64.INSTANCE.Write(value.rttSeconds, stream);
            FfiConverterBoolean.INSTANCE.Write(value.useForDowngrade, stream);
        }
    }
}
