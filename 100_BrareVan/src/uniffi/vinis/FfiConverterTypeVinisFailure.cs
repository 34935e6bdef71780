/*
 * Translates VinisFailure error values to and from a big-endian byte stream, where each error is
 * an integer tag followed by that variant's fields. Read decodes the tag and builds the matching
 * subclass. AllocationSize computes the byte count a value needs. Write emits the tag and fields.
 * The three methods share one numbering, 1 to 10, and one field order per variant, so a change to
 * any variant must be made identically in all three or encoded errors will decode as the wrong
 * case or misread the stream.
 */
namespace uniffi.vinis
{
    // The FfiConverter for VinisFailure.
    internal class FfiConverterTypeVinisFailure : FfiConverterRustBuffer<VinisFailure>, CallStatusErrorHandler<VinisFailure>
    {
        /// <summary>
        /// Callers reach the converter through this one shared instance rather than constructing
        /// their own.
        /// </summary>
        public static FfiConverterTypeVinisFailure INSTANCE = new FfiConverterTypeVinisFailure();

        /// <summary>
        /// Consumes exactly one tagged error from the current stream position, advancing past the
        /// tag and every field the chosen variant carries.
        /// </summary>
        public override VinisFailure Read(BigEndianStream stream)
        {
            // The leading 32-bit tag selects the variant and so decides how many fields follow and
            // of which types.
            int value = stream.ReadInt();
            switch (value)
            {
                // Fields are read in the order Write emits them: for tag 1 an Int32 code first,
                // then the reason string; swapping the two calls would misinterpret the bytes.
                case 1:
                    return new VinisFailure.CacheFailureUnavailable(
                    FfiConverterInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream));
                case 2:
                    return new VinisFailure.CacheFailureUnknown(
                    FfiConverterString.INSTANCE.Read(stream));
                case 3:
                    return new VinisFailure.CacheFailureInvalidData(
                    FfiConverterString.INSTANCE.Read(stream));
                // The HTTP variant is the only one whose code is unsigned and the only one with no
                // reason string.
                case 4:
                    return new VinisFailure.ClientFailureHttp(
                    FfiConverterUInt32.INSTANCE.Read(stream));
                case 5:
                    return new VinisFailure.ClientFailureNetwork(
                    FfiConverterInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream));
                case 6:
                    return new VinisFailure.ClientFailureUnknownHost(
                    FfiConverterInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream));
                case 7:
                    return new VinisFailure.ClientFailureSecurity(
                    FfiConverterInt32.INSTANCE.Read(stream),
                    FfiConverterString.INSTANCE.Read(stream));
                case 8:
                    return new VinisFailure.ClientFailureBadResponse(
                    FfiConverterString.INSTANCE.Read(stream));
                case 9:
                    return new VinisFailure.ClientFailureUnknown(
                    FfiConverterString.INSTANCE.Read(stream));
                case 10:
                    return new VinisFailure.Other(
                    FfiConverterString.INSTANCE.Read(stream));
                // A tag outside 1 to 10, such as 0 or 11, ends decoding with an InternalException;
                // the four tag bytes have already been consumed by then.
                default:
                    throw new InternalException($"invalid error value '{value}' in FfiConverterTypeVinisFailure.Read()");
            }
        }

        /// <summary>
        /// Returns the exact size Write will produce, so a buffer sized by this value holds the
        /// encoded error with no slack and no overflow.
        /// </summary>
        public override int AllocationSize(VinisFailure value)
        {
            if (value is VinisFailure.CacheFailureUnavailable cacheFailureUnavailableValue)
            {
                // The leading 4 counts the tag that Write emits with WriteInt; the remaining terms
                // add the sizes of the Int32 code and the reason string, so the total matches what
                // Read will consume for tag 1.
                return 4 + FfiConverterInt32.INSTANCE.AllocationSize(cacheFailureUnavailableValue.code) + FfiConverterString.INSTANCE.AllocationSize(cacheFailureUnavailableValue.reason);
            }

            if (value is VinisFailure.CacheFailureUnknown cacheFailureUnknownValue)
            {
                return 4 + FfiConverterString.INSTANCE.AllocationSize(cacheFailureUnknownValue.reason);
            }

            if (value is VinisFailure.CacheFailureInvalidData cacheFailureInvalidDataValue)
            {
                return 4 + FfiConverterString.INSTANCE.AllocationSize(cacheFailureInvalidDataValue.reason);
            }

            if (value is VinisFailure.ClientFailureHttp clientFailureHttpValue)
            {
                // For tag 4 the size is the tag plus the UInt32 code alone, since this variant
                // writes no string.
                return 4 + FfiConverterUInt32.INSTANCE.AllocationSize(clientFailureHttpValue.code);
            }

            if (value is VinisFailure.ClientFailureNetwork clientFailureNetworkValue)
            {
                return 4 + FfiConverterInt32.INSTANCE.AllocationSize(clientFailureNetworkValue.code) + FfiConverterString.INSTANCE.AllocationSize(clientFailureNetworkValue.reason);
            }

            if (value is VinisFailure.ClientFailureUnknownHost clientFailureUnknownHostValue)
            {
                return 4 + FfiConverterInt32.INSTANCE.AllocationSize(clientFailureUnknownHostValue.code) + FfiConverterString.INSTANCE.AllocationSize(clientFailureUnknownHostValue.reason);
            }

            if (value is VinisFailure.ClientFailureSecurity clientFailureSecurityValue)
            {
                return 4 + FfiConverterInt32.INSTANCE.AllocationSize(clientFailureSecurityValue.code) + FfiConverterString.INSTANCE.AllocationSize(clientFailureSecurityValue.reason);
            }

            if (value is VinisFailure.ClientFailureBadResponse clientFailureBadResponseValue)
            {
                return 4 + FfiConverterString.INSTANCE.AllocationSize(clientFailureBadResponseValue.reason);
            }

            if (value is VinisFailure.ClientFailureUnknown clientFailureUnknownValue)
            {
                return 4 + FfiConverterString.INSTANCE.AllocationSize(clientFailureUnknownValue.reason);
            }

            if (value is VinisFailure.Other otherValue)
            {
                return 4 + FfiConverterString.INSTANCE.AllocationSize(otherValue.reason);
            }

            // Reached when the value matches none of the ten variants, including a null value,
            // because a type pattern never matches null.
            throw new InternalException($"invalid error value '{value}' in FfiConverterTypeVinisFailure.AllocationSize()");
        }

        /// <summary>
        /// Each branch writes its tag, then its fields in the same order Read expects, and returns
        /// at once so that only one encoding is emitted per value.
        /// </summary>
        public override void Write(VinisFailure value, BigEndianStream stream)
        {
            if (value is VinisFailure.CacheFailureUnavailable cacheFailureUnavailableValue)
            {
                // Tag 1 here must agree with case 1 in Read and with the size counted for this
                // variant in AllocationSize.
                stream.WriteInt(1);
                FfiConverterInt32.INSTANCE.Write(cacheFailureUnavailableValue.code, stream);
                FfiConverterString.INSTANCE.Write(cacheFailureUnavailableValue.reason, stream);
                return;
            }

            if (value is VinisFailure.CacheFailureUnknown cacheFailureUnknownValue)
            {
                stream.WriteInt(2);
                FfiConverterString.INSTANCE.Write(cacheFailureUnknownValue.reason, stream);
                return;
            }

            if (value is VinisFailure.CacheFailureInvalidData cacheFailureInvalidDataValue)
            {
                stream.WriteInt(3);
                FfiConverterString.INSTANCE.Write(cacheFailureInvalidDataValue.reason, stream);
                return;
            }

            if (value is VinisFailure.ClientFailureHttp clientFailureHttpValue)
            {
                // The code goes through the UInt32 converter to match the unsigned read for tag 4.
                stream.WriteInt(4);
                FfiConverterUInt32.INSTANCE.Write(clientFailureHttpValue.code, stream);
                return;
            }

            if (value is VinisFailure.ClientFailureNetwork clientFailureNetworkValue)
            {
                stream.WriteInt(5);
                FfiConverterInt32.INSTANCE.Write(clientFailureNetworkValue.code, stream);
                FfiConverterString.INSTANCE.Write(clientFailureNetworkValue.reason, stream);
                return;
            }

            if (value is VinisFailure.ClientFailureUnknownHost clientFailureUnknownHostValue)
            {
                stream.WriteInt(6);
                FfiConverterInt32.INSTANCE.Write(clientFailureUnknownHostValue.code, stream);
                FfiConverterString.INSTANCE.Write(clientFailureUnknownHostValue.reason, stream);
                return;
            }

            if (value is VinisFailure.ClientFailureSecurity clientFailureSecurityValue)
            {
                stream.WriteInt(7);
                FfiConverterInt32.INSTANCE.Write(clientFailureSecurityValue.code, stream);
                FfiConverterString.INSTANCE.Write(clientFailureSecurityValue.reason, stream);
                return;
            }

            if (value is VinisFailure.ClientFailureBadResponse clientFailureBadResponseValue)
            {
                stream.WriteInt(8);
                FfiConverterString.INSTANCE.Write(clientFailureBadResponseValue.reason, stream);
                return;
            }

            if (value is VinisFailure.ClientFailureUnknown clientFailureUnknownValue)
            {
                stream.WriteInt(9);
                FfiConverterString.INSTANCE.Write(clientFailureUnknownValue.reason, stream);
                return;
            }

            if (value is VinisFailure.Other otherValue)
            {
                stream.WriteInt(10);
                FfiConverterString.INSTANCE.Write(otherValue.reason, stream);
                return;
            }

            // Mirrors the AllocationSize fallback: a value of no known variant, or null, is
            // rejected before any byte is written.
            throw new InternalException($"invalid error value '{value}' in FfiConverterTypeVinisFailure.Write()");
        }
    }
}
