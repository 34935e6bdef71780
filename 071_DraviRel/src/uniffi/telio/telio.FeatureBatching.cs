/*
 * Converts a record of three batching settings to and from a big-endian byte stream. The plain
 * converter writes the three unsigned 32-bit fields in declaration order and reads them back in
 * that same order, so both sides must keep the sequence aligned. The optional converter wraps it
 * with a one-byte presence flag, so a missing value is sent as a single zero byte. AllocationSize
 * mirrors Write so a buffer can be sized before writing.
 */
using System;
using FFIBytes = System.IntPtr;
#pragma warning disable 168
#pragma warning disable 162
#pragma warning disable 219
#pragma warning disable 419
namespace uniffi.telio {
    /// <summary>
    /// Immutable holder of three values; record equality compares all three fields.
    /// </summary>
    internal record FeatureBatching : System.IEquatable<FeatureBatching> {
        public uint directConnectionThreshold { get; init; }
        public uint triggerEffectiveDuration { get; init; }
        public uint triggerCooldownDuration { get; init; }
        public FeatureBatching(uint directConnectionThreshold, uint triggerEffectiveDuration, uint triggerCooldownDuration) {
            this.directConnectionThreshold = directConnectionThreshold;
            this.triggerEffectiveDuration = triggerEffectiveDuration;
            this.triggerCooldownDuration = triggerCooldownDuration;
        }

        /// <summary>
        /// Allows positional deconstruction in the same order as the constructor parameters.
        /// </summary>
        public void Deconstruct(out uint directConnectionThreshold, out uint triggerEffectiveDuration, out uint triggerCooldownDuration) {
            directConnectionThreshold = this.directConnectionThreshold;
            triggerEffectiveDuration = this.triggerEffectiveDuration;
            triggerCooldownDuration = this.triggerCooldownDuration;
        }
    }

    internal class FfiConverterTypeFeatureBatching: FfiConverterRustBuffer<FeatureBatching?> {
        public static FfiConverterTypeFeatureBatching INSTANCE = new FfiConverterTypeFeatureBatching();

        /// <summary>
        /// C# evaluates arguments left to right, so the three reads fill directConnectionThreshold,
        /// triggerEffectiveDuration and triggerCooldownDuration in that order, matching Write.
        /// </summary>
        public override FeatureBatching? Read(BigEndianStream stream) {
            return new FeatureBatching(
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Sums the sizes of the three fields; value is expected to be non-null here, since nulls
        /// go through the optional converter.
        /// </summary>
        public override int AllocationSize(FeatureBatching? value) {
            return FfiConverterUInt32.INSTANCE.AllocationSize(value.directConnectionThreshold) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.triggerEffectiveDuration) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.triggerCooldownDuration);
        }

        public override void Write(FeatureBatching? value, BigEndianStream stream) {
            FfiConverterUInt32.INSTANCE.Write(value.directConnectionThreshold, stream);
            FfiConverterUInt32.INSTANCE.Write(value.triggerEffectiveDuration, stream);
            FfiConverterUInt32.INSTANCE.Write(value.triggerCooldownDuration, stream);
        }
    }
}
namespace uniffi.telio {
    internal class FfiConverterOptionalTypeFeatureBatching: FfiConverterRustBuffer<FeatureBatching?> {
        public static FfiConverterOptionalTypeFeatureBatching INSTANCE = new FfiConverterOptionalTypeFeatureBatching();

        public override FeatureBatching? Read(BigEndianStream stream) {
            // Any nonzero flag byte counts as present, not only 1.
            if (stream.ReadByte() == 0) {
                return null;
            }
            return FfiConverterTypeFeatureBatching.INSTANCE.Read(stream!);
        }

        public override int AllocationSize(FeatureBatching? value) {
            if (value == null) {
                return 1;
            } else {
                // One flag byte plus the payload size, matching what Write emits.
                return 1 + FfiConverterTypeFeatureBatching.INSTANCE.AllocationSize(value);
            }
        }

        public override void Write(FeatureBatching? value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteByte(0);
            } else {
                // The presence flag comes before the payload so Read can check it first.
                stream.WriteByte(1);
                FfiConverterTypeFeatureBatching.INSTANCE.Write(value, stream);
            }
        }
    }
}
