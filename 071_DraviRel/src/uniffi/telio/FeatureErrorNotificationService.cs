/*
 * Holds the settings for an error-notification feature as an immutable record and converts them to
 * and from a byte stream for the foreign-function boundary. The record gives value equality,
 * hashing, printing, deconstruction and with-expression copies over six fields: a buffer size, a
 * flag, a Backoff value, an optional certificate byte array and two optional keepalive times. The
 * converter's Read, AllocationSize and Write all visit the fields in one order: bufferSize,
 * allowOnlyPq, backoff, rootCertificateOverride, keepaliveIntervalS, keepaliveTimeoutS. Read takes
 * them from the stream in exactly that order, so Write must keep it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace uniffi.telio {
    internal record FeatureErrorNotificationService : IEquatable<FeatureErrorNotificationService>
    {
        private readonly uint _bufferSize;
        private readonly bool _allowOnlyPq;
        private readonly Backoff _backoff;
        /// <summary>
        /// A null value means no override; a non-null array is held by reference, not copied.
        /// </summary>
        private readonly byte[]? _rootCertificateOverride;
        /// <summary>
        /// Both keepalive fields are nullable, so "absent" is a distinct state from any number,
        /// including zero.
        /// </summary>
        private readonly uint? _keepaliveIntervalS;
        private readonly uint? _keepaliveTimeoutS;

        /// <summary>
        /// The defaults of 120 and 20 apply only when a caller omits the arguments; passing null
        /// explicitly stores null, and Read always passes all six values, so a null read from the
        /// stream stays null.
        /// </summary>
        public FeatureErrorNotificationService(
            uint bufferSize, bool allowOnlyPq, Backoff backoff, byte[]? rootCertificateOverride, uint? keepaliveIntervalS = 120, uint? keepaliveTimeoutS = 20) {
            _bufferSize = bufferSize;
            _allowOnlyPq = allowOnlyPq;
            _backoff = backoff;
            _rootCertificateOverride = rootCertificateOverride;
            _keepaliveIntervalS = keepaliveIntervalS;
            _keepaliveTimeoutS = keepaliveTimeoutS;
        }
        /// <summary>
        /// Equality compares this type first, so a derived record never equals a plain instance
        /// with the same fields.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get
            {
                return typeof(FeatureErrorNotificationService);
            }
        }
        public uint bufferSize
        {
            get
            {
                return _bufferSize;
            }
            init
            {
                _bufferSize = value;
            }
        }
        public bool allowOnlyPq
        {
            get
            {
                return _allowOnlyPq;
            }
            init
            {
                _allowOnlyPq = value;
            }
        }
        public Backoff backoff
        {
            get
            {
                return _backoff;
            }
            init
            {
                _backoff = value;
            }
        }
        public byte[]? rootCertificateOverride
        {
            get
            {
                return _rootCertificateOverride;
            }
            init
            {
                _rootCertificateOverride = value;
            }
        }
        public uint? keepaliveIntervalS
        {
            get
            {
                return _keepaliveIntervalS;
            }
            init
            {
                _keepaliveIntervalS = value;
            }
        }
        public uint? keepaliveTimeoutS
        {
            get
            {
                return _keepaliveTimeoutS;
            }
            init
            {
                _keepaliveTimeoutS = value;
            }
        }
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("FeatureErrorNotificationService");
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
            builder.Append("bufferSize = ");
            builder.Append(bufferSize.ToString());
            builder.Append(", allowOnlyPq = ");
            builder.Append(allowOnlyPq.ToString());
            builder.Append(", backoff = ");
            // Appends Backoff's own ToString text.
            builder.Append((object)backoff);
            builder.Append(", rootCertificateOverride = ");
            // A byte array appends its type name rather than its bytes, and a null reference
            // appends nothing.
            builder.Append((object?)rootCertificateOverride);
            builder.Append(", keepaliveIntervalS = ");
            // A null uint? prints as empty text, so an absent value shows as "keepaliveIntervalS =
            // " with nothing after it.
            builder.Append(keepaliveIntervalS.ToString());
            builder.Append(", keepaliveTimeoutS = ");
            builder.Append(keepaliveTimeoutS.ToString());
            return true;
        }
        public override int GetHashCode()
        {
            // Folds the contract hash and then each field in declaration order by
            // multiply-then-add with one fixed constant. The byte array uses the default comparer,
            // which hashes an array by reference, so two arrays with the same bytes can give
            // different hashes.
            return (((((((((((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<uint>.Default.GetHashCode(_bufferSize)) * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(_allowOnlyPq)) * -1521134295) + EqualityComparer<Backoff>.Default.GetHashCode(_backoff)) * -1521134295) + EqualityComparer<byte[]?>.Default.GetHashCode(_rootCertificateOverride)) * -1521134295) + EqualityComparer<uint?>.Default.GetHashCode(_keepaliveIntervalS)) * -1521134295) + EqualityComparer<uint?>.Default.GetHashCode(_keepaliveTimeoutS);
        }

        public virtual bool Equals(FeatureErrorNotificationService? other)
        {
            // Fields compare in declaration order and stop at the first difference; the
            // certificate array compares by reference, so equal contents in separate arrays make
            // two records unequal.
            return ((object)this == (object?)other) || ((((object?)other != null) && (EqualityContract == other.EqualityContract)) && (EqualityComparer<uint>.Default.Equals(_bufferSize, other._bufferSize) && EqualityComparer<bool>.Default.Equals(_allowOnlyPq, other._allowOnlyPq) && EqualityComparer<Backoff>.Default.Equals(_backoff, other._backoff) && EqualityComparer<byte[]?>.Default.Equals(_rootCertificateOverride, other._rootCertificateOverride) && EqualityComparer<uint?>.Default.Equals(_keepaliveIntervalS, other._keepaliveIntervalS) && EqualityComparer<uint?>.Default.Equals(_keepaliveTimeoutS, other._keepaliveTimeoutS)));
        }
        /// <summary>
        /// Shallow copy used by with-expressions: the copy shares the same certificate array and
        /// Backoff reference as the original.
        /// </summary>
        protected FeatureErrorNotificationService(FeatureErrorNotificationService original)
        {
            _bufferSize = original._bufferSize;
            _allowOnlyPq = original._allowOnlyPq;
            _backoff = original._backoff;
            _rootCertificateOverride = original._rootCertificateOverride;
            _keepaliveIntervalS = original._keepaliveIntervalS;
            _keepaliveTimeoutS = original._keepaliveTimeoutS;
        }
        public void Deconstruct(out uint bufferSize, out bool allowOnlyPq, out Backoff backoff, out byte[]? rootCertificateOverride, out uint? keepaliveIntervalS, out uint? keepaliveTimeoutS)
        {
            bufferSize = this.bufferSize;
            allowOnlyPq = this.allowOnlyPq;
            backoff = this.backoff;
            rootCertificateOverride = this.rootCertificateOverride;
            keepaliveIntervalS = this.keepaliveIntervalS;
            keepaliveTimeoutS = this.keepaliveTimeoutS;
        }
    }

    internal class FfiConverterTypeFeatureErrorNotificationService: FfiConverterRustBuffer<FeatureErrorNotificationService> {
        public static FfiConverterTypeFeatureErrorNotificationService INSTANCE = new FfiConverterTypeFeatureErrorNotificationService();

        /// <summary>
        /// Arguments run left to right, so each Read call consumes the next field in the order that
        /// Write emits them.
        /// </summary>
        public override FeatureErrorNotificationService Read(BigEndianStream stream) {
            return new FeatureErrorNotificationService(
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterTypeBackoff.INSTANCE.Read(stream),
                FfiConverterOptionalByteArray.INSTANCE.Read(stream),
                FfiConverterOptionalUInt32.INSTANCE.Read(stream),
                FfiConverterOptionalUInt32.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Adds the sizes each field's converter reports for the same six fields, in the order
        /// Write emits them.
        /// </summary>
        public override int AllocationSize(FeatureErrorNotificationService value) {
            return FfiConverterUInt32.INSTANCE.AllocationSize(value.bufferSize) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.allowOnlyPq) +
                FfiConverterTypeBackoff.INSTANCE.AllocationSize(value.backoff) +
                FfiConverterOptionalByteArray.INSTANCE.AllocationSize(value.rootCertificateOverride) +
                FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.keepaliveIntervalS) +
                FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.keepaliveTimeoutS);
        }

        public override void Write(FeatureErrorNotificationService value, BigEndianStream stream) {
            FfiConverterUInt32.INSTANCE.Write(value.bufferSize, stream);
            FfiConverterBoolean.INSTANCE.Write(value.allowOnlyPq, stream);
            FfiConverterTypeBackoff.INSTANCE.Write(value.backoff, stream);
            // The optional converters write the absence of a value as well as the value itself,
            // which lets Read tell null from zero.
            FfiConverterOptionalByteArray.INSTANCE.Write(value.rootCertificateOverride, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.keepaliveIntervalS, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.keepaliveTimeoutS, stream);
        }
    }
}
