/*
 * Wraps one optional flag in an immutable record with value equality, printing, deconstruction and
 * with-expression copies, and converts it to and from a byte stream through the optional-boolean
 * converter. The flag has three states, null, true and false, and the optional converter carries
 * the null case as well, so Read gives back exactly the state that Write emitted.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace uniffi.telio {
    internal record FeatureExitDns : IEquatable<FeatureExitDns>
    {
        private readonly bool? _autoSwitchDnsIps;
        public FeatureExitDns(bool? autoSwitchDnsIps)
        {
            _autoSwitchDnsIps = autoSwitchDnsIps;
        }
        /// <summary>
        /// Equality compares this type first, so a derived record never equals a plain instance
        /// holding the same flag.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get
            {
                return typeof(FeatureExitDns);
            }
        }
        public bool? autoSwitchDnsIps
        {
            get
            {
                return _autoSwitchDnsIps;
            }
            init
            {
                _autoSwitchDnsIps = value;
            }
        }
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("FeatureExitDns");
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
            builder.Append("autoSwitchDnsIps = ");
            // A null bool? prints as empty text, so an unset flag appears as "FeatureExitDns {
            // autoSwitchDnsIps =  }".
            builder.Append(autoSwitchDnsIps.ToString());
            return true;
        }
        public override int GetHashCode()
        {
            // A null bool? hashes to 0, the same value as false, so null and false give equal
            // hashes while Equals still tells them apart.
            return (EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<bool?>.Default.GetHashCode(_autoSwitchDnsIps);
        }

        public virtual bool Equals(FeatureExitDns? other)
        {
            // Nullable comparison treats two nulls as equal and null as unequal to either true or
            // false.
            return ((object)this == (object?)other) || ((((object?)other != null) && (EqualityContract == other.EqualityContract)) && (EqualityComparer<bool?>.Default.Equals(_autoSwitchDnsIps, other._autoSwitchDnsIps)));
        }
        /// <summary>
        /// Backs with-expressions: x with { autoSwitchDnsIps = null } copies x and then clears the
        /// flag, leaving x unchanged.
        /// </summary>
        protected FeatureExitDns(FeatureExitDns original)
        {
            _autoSwitchDnsIps = original._autoSwitchDnsIps;
        }
        public void Deconstruct(out bool? autoSwitchDnsIps)
        {
            autoSwitchDnsIps = this.autoSwitchDnsIps;
        }
    }

    internal class FfiConverterTypeFeatureExitDns: FfiConverterRustBuffer<FeatureExitDns> {
        public static FfiConverterTypeFeatureExitDns INSTANCE = new FfiConverterTypeFeatureExitDns();

        /// <summary>
        /// Reads one optional boolean; a stream carrying the absent case produces a record whose
        /// flag is null.
        /// </summary>
        public override FeatureExitDns Read(BigEndianStream stream) {
            return new FeatureExitDns(
                FfiConverterOptionalBoolean.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(FeatureExitDns value) {
            return FfiConverterOptionalBoolean.INSTANCE.AllocationSize(value.autoSwitchDnsIps);
        }

        public override void Write(FeatureExitDns value, BigEndianStream stream) {
            FfiConverterOptionalBoolean.INSTANCE.Write(value.autoSwitchDnsIps, stream);
        }
    }
}
