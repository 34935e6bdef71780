/*
 * Holds firewall feature settings as an immutable record and converts them to and from a byte
 * stream for the foreign-function boundary. The record gives value equality, hashing, printing,
 * deconstruction and with-expression copies over two flags, an optional address-range string and a
 * list of blacklist entries. The converter reads and writes the fields in one order:
 * neptunResetConns, boringtunResetConns, excludePrivateIpRange, outgoingBlacklist. The string goes
 * through the optional Ipv4Net converter and the list through the sequence converter for
 * FirewallBlacklistTuple. The record is immutable only at the field level, because the list it
 * holds can still be changed in place.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace uniffi.telio {
    internal record FeatureFirewall : IEquatable<FeatureFirewall>
    {
        private readonly bool _neptunResetConns;
        private readonly bool _boringtunResetConns;
        /// <summary>
        /// A null value means no range is set; the optional converter carries that absent case
        /// across the stream.
        /// </summary>
        private readonly string? _excludePrivateIpRange;
        /// <summary>
        /// The list is stored by reference, so adding to or removing from it after construction
        /// changes what this record holds and what the next Write emits.
        /// </summary>
        private readonly List<FirewallBlacklistTuple> _outgoingBlacklist;
        public FeatureFirewall(bool neptunResetConns, bool boringtunResetConns, string? excludePrivateIpRange, List<FirewallBlacklistTuple> outgoingBlacklist)
        {
            _neptunResetConns = neptunResetConns;
            _boringtunResetConns = boringtunResetConns;
            _excludePrivateIpRange = excludePrivateIpRange;
            _outgoingBlacklist = outgoingBlacklist;
        }
        /// <summary>
        /// Equality compares this type first, so a derived record never equals a plain instance
        /// with the same fields.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get
            {
                return typeof(FeatureFirewall);
            }
        }
        public bool neptunResetConns
        {
            get
            {
                return _neptunResetConns;
            }
            init
            {
                _neptunResetConns = value;
            }
        }
        public bool boringtunResetConns
        {
            get
            {
                return _boringtunResetConns;
            }
            init
            {
                _boringtunResetConns = value;
            }
        }
        public string? excludePrivateIpRange
        {
            get
            {
                return _excludePrivateIpRange;
            }
            init
            {
                _excludePrivateIpRange = value;
            }
        }
        public List<FirewallBlacklistTuple> outgoingBlacklist
        {
            get
            {
                return _outgoingBlacklist;
            }
            init
            {
                _outgoingBlacklist = value;
            }
        }
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("FeatureFirewall");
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
            builder.Append("neptunResetConns = ");
            builder.Append(neptunResetConns.ToString());
            builder.Append(", boringtunResetConns = ");
            builder.Append(boringtunResetConns.ToString());
            builder.Append(", excludePrivateIpRange = ");
            // A null string appends nothing, leaving "excludePrivateIpRange = " with no text after
            // it.
            builder.Append((object?)excludePrivateIpRange);
            builder.Append(", outgoingBlacklist = ");
            // Appends the list's own ToString, which gives its type name and not its elements.
            builder.Append((object)outgoingBlacklist);
            return true;
        }
        public override int GetHashCode()
        {
            // Multiplication binds tighter than addition, so the last step folds outgoingBlacklist
            // in with the same multiply-then-add as the other fields. The list hashes by
            // reference, so two lists holding the same entries can give different hashes.
            return ((((((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(_neptunResetConns)) * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(_boringtunResetConns)) * -1521134295) + EqualityComparer<string?>.Default.GetHashCode(_excludePrivateIpRange)) * -1521134295 + EqualityComparer<List<FirewallBlacklistTuple>>.Default.GetHashCode(_outgoingBlacklist);
        }

        public virtual bool Equals(FeatureFirewall? other)
        {
            // The list compares by reference, not element by element, so two records built from
            // separate but identical lists are unequal, while copies made with a with-expression
            // share the list and stay equal.
            return ((object)this == (object?)other) || ((((object?)other != null) && (EqualityContract == other.EqualityContract)) && (EqualityComparer<bool>.Default.Equals(_neptunResetConns, other._neptunResetConns) && EqualityComparer<bool>.Default.Equals(_boringtunResetConns, other._boringtunResetConns) && EqualityComparer<string?>.Default.Equals(_excludePrivateIpRange, other._excludePrivateIpRange) && EqualityComparer<List<FirewallBlacklistTuple>>.Default.Equals(_outgoingBlacklist, other._outgoingBlacklist)));
        }
        /// <summary>
        /// Shallow copy used by with-expressions: the new record shares the same blacklist
        /// instance, so a change made through one record shows in the other.
        /// </summary>
        protected FeatureFirewall(FeatureFirewall original)
        {
            _neptunResetConns = original._neptunResetConns;
            _boringtunResetConns = original._boringtunResetConns;
            _excludePrivateIpRange = original._excludePrivateIpRange;
            _outgoingBlacklist = original._outgoingBlacklist;
        }
        public void Deconstruct(out bool neptunResetConns, out bool boringtunResetConns, out string? excludePrivateIpRange, out List<FirewallBlacklistTuple> outgoingBlacklist)
        {
            neptunResetConns = this.neptunResetConns;
            boringtunResetConns = this.boringtunResetConns;
            excludePrivateIpRange = this.excludePrivateIpRange;
            outgoingBlacklist = this.outgoingBlacklist;
        }
    }

    internal class FfiConverterTypeFeatureFirewall: FfiConverterRustBuffer<FeatureFirewall> {
        public static FfiConverterTypeFeatureFirewall INSTANCE = new FfiConverterTypeFeatureFirewall();

        /// <summary>
        /// Arguments run left to right, matching Write's order; the sequence converter reads the
        /// list last, after the optional range.
        /// </summary>
        public override FeatureFirewall Read(BigEndianStream stream) {
            return new FeatureFirewall(
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalTypeIpv4Net.INSTANCE.Read(stream),
                FfiConverterSequenceTypeFirewallBlacklistTuple.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Adds the sizes the four field converters report, including the sequence converter's size
        /// for the whole list.
        /// </summary>
        public override int AllocationSize(FeatureFirewall value) {
            return FfiConverterBoolean.INSTANCE.AllocationSize(value.neptunResetConns) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.boringtunResetConns) +
                FfiConverterOptionalTypeIpv4Net.INSTANCE.AllocationSize(value.excludePrivateIpRange) +
                FfiConverterSequenceTypeFirewallBlacklistTuple.INSTANCE.AllocationSize(value.outgoingBlacklist);
        }

        public override void Write(FeatureFirewall value, BigEndianStream stream) {
            FfiConverterBoolean.INSTANCE.Write(value.neptunResetConns, stream);
            FfiConverterBoolean.INSTANCE.Write(value.boringtunResetConns, stream);
            FfiConverterOptionalTypeIpv4Net.INSTANCE.Write(value.excludePrivateIpRange, stream);
            FfiConverterSequenceTypeFirewallBlacklistTuple.INSTANCE.Write(value.outgoingBlacklist, stream);
        }
    }
}
