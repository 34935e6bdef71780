using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;


namespace Windows.Win32
{
    namespace Foundation
    {
        [DebuggerDisplay("{Value}")]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal readonly struct BOOLEAN : IEquatable<BOOLEAN>
        {
            internal readonly byte Value;

            internal BOOLEAN(byte value)
            {
                this.Value = value;
            }

            public static implicit operator byte(BOOLEAN value) => value.Value;

            public static explicit operator BOOLEAN(byte value) => new BOOLEAN(value);

            public static bool operator ==(BOOLEAN left, BOOLEAN right) => left.Value == right.Value;

            public static bool operator !=(BOOLEAN left, BOOLEAN right) => !(left == right);

            public bool Equals(BOOLEAN other) => Value == other.Value;

            public override bool Equals([NotNullWhen(true)] object? obj) => obj is BOOLEAN other && Equals(other);

            public override int GetHashCode() => Value.GetHashCode();

            public override string ToString() => string.Format("0x{0:x}", Value);

            internal BOOLEAN(bool value)
            {
                this.Value = (byte)(value ? 1 : 0);
            }

            public static implicit operator bool(BOOLEAN value) => value.Value != 0;

            public static implicit operator BOOLEAN(bool value) => new BOOLEAN(value);
        }

        [DebuggerDisplay("{Value}")]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal readonly struct CHAR : IEquatable<CHAR>
        {
            internal readonly sbyte Value;

            internal CHAR(sbyte value)
            {
                this.Value = value;
            }

            public static implicit operator sbyte(CHAR value) => value.Value;

            public static explicit operator CHAR(sbyte value) => new CHAR(value);

            public static bool operator ==(CHAR left, CHAR right) => left.Value == right.Value;

            public static bool operator !=(CHAR left, CHAR right) => !(left == right);

            public bool Equals(CHAR other) => Value == other.Value;

            public override bool Equals([NotNullWhen(true)] object? obj) => obj is CHAR other && Equals(other);

            public override int GetHashCode() => Value.GetHashCode();

            public override string ToString() => string.Format("0x{0:x}", Value);
        }

        internal unsafe struct __CHAR_8
        {
            internal CHAR _0;
            internal CHAR _1;
            internal CHAR _2;
            internal CHAR _3;
            internal CHAR _4;
            internal CHAR _5;
            internal CHAR _6;
            internal CHAR _7;

            private const int SpanLength = 8;

            internal readonly int Length
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                get => SpanLength;
            }

            [UnscopedRef]
            internal Span<CHAR> AsSpan() => MemoryMarshal.CreateSpan(ref this._0, SpanLength);

            [UnscopedRef]
            internal readonly ReadOnlySpan<CHAR> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in this._0), SpanLength);

            public static implicit operator __CHAR_8(scoped ReadOnlySpan<CHAR> value)
            {
                __CHAR_8 result;
                Unsafe.SkipInit(out result);
                value.CopyTo(result.AsSpan());
                var remainingSpan = result.AsSpan().Slice(value.Length, SpanLength - value.Length);
                remainingSpan.Clear();
                return result;
            }
        }
    }

    internal unsafe struct __byte_16
    {
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        [UnsafeValueType]
        public struct b
        {
            public byte FixedElementField;
        }
        private const int SpanLength = 16;

        internal b Value;

        internal readonly int Length
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => SpanLength;
        }

        [UnscopedRef]
        internal Span<byte> AsSpan() => MemoryMarshal.CreateSpan(ref Value.FixedElementField, SpanLength);

        [UnscopedRef]
        internal readonly ReadOnlySpan<byte> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in Value.FixedElementField), SpanLength);

        internal readonly bool Equals(scoped ReadOnlySpan<byte> value) => AsReadOnlySpan().SequenceEqual(value);

        public static implicit operator __byte_16(scoped ReadOnlySpan<byte> value)
        {
            __byte_16 result;
            Unsafe.SkipInit(out result);
            value.CopyTo(result.AsSpan());
            var remainingSpan = result.AsSpan().Slice(value.Length, SpanLength - value.Length);
            remainingSpan.Clear();
            return result;
        }
    }

    internal unsafe struct __ushort_8
    {
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        [UnsafeValueType]
        public struct d
        {
            public ushort FixedElementField;
        }
        private const int SpanLength = 8;

        internal d Value;

        internal readonly int Length
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => SpanLength;
        }

        [UnscopedRef]
        internal Span<ushort> AsSpan() => MemoryMarshal.CreateSpan(ref Value.FixedElementField, SpanLength);

        [UnscopedRef]
        internal readonly ReadOnlySpan<ushort> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in Value.FixedElementField), SpanLength);

        internal readonly bool Equals(scoped ReadOnlySpan<ushort> value) => AsReadOnlySpan().SequenceEqual(value);

        public static implicit operator __ushort_8(scoped ReadOnlySpan<ushort> value)
        {
            __ushort_8 result;
            Unsafe.SkipInit(out result);
            value.CopyTo(result.AsSpan());
            var remainingSpan = result.AsSpan().Slice(value.Length, SpanLength - value.Length);
            remainingSpan.Clear();
            return result;
        }
    }

    internal unsafe struct __uint_16
    {
        [StructLayout(LayoutKind.Sequential, Size = 64)]
        [UnsafeValueType]
        public struct c
        {
            public uint FixedElementField;
        }
        private const int SpanLength = 16;

        internal c Value;

        internal readonly int Length
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => SpanLength;
        }

        [UnscopedRef]
        internal Span<uint> AsSpan() => MemoryMarshal.CreateSpan(ref Value.FixedElementField, SpanLength);

        [UnscopedRef]
        internal readonly ReadOnlySpan<uint> AsReadOnlySpan() => MemoryMarshal.CreateReadOnlySpan(in Unsafe.AsRef(in Value.FixedElementField), SpanLength);

        internal readonly bool Equals(scoped ReadOnlySpan<uint> value) => AsReadOnlySpan().SequenceEqual(value);

        public static implicit operator __uint_16(scoped ReadOnlySpan<uint> value)
        {
            __uint_16 result;
            Unsafe.SkipInit(out result);
            value.CopyTo(result.AsSpan());
            var remainingSpan = result.AsSpan().Slice(value.Length, SpanLength - value.Length);
            remainingSpan.Clear();
            return result;
        }
    }

	[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal static class InlineArrayIndexerExtensions
    {
        internal static ReadOnlySpan<char> SliceAtNull(this ReadOnlySpan<char> value)
        {
            var indexOfNull = value.IndexOf('\0');
            if (indexOfNull >= 0)
            {
                return value.Slice(0, indexOfNull);
            }
            else
            {
                return value;
            }
        }
    }
}

namespace Windows.Win32
{
    namespace Networking.WinSock
    {
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal struct SCOPE_ID
        {
            internal _Anonymous_e__Union Anonymous;

            internal uint Zone
            {
                readonly get => Anonymous.Anonymous.Zone;
                set => Anonymous.Anonymous.Zone = value;
            }

            internal byte Level
            {
                readonly get => Anonymous.Anonymous.Level;
                set => Anonymous.Anonymous.Level = value;
            }

            [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
            [StructLayout(LayoutKind.Explicit)]
            internal struct _Anonymous_e__Union
            {
                [FieldOffset(0)]
                internal _Anonymous_e__Struct Anonymous;

                [FieldOffset(0)]
                internal uint Value;

                internal uint Zone
                {
                    readonly get => Anonymous.Zone;
                    set => Anonymous.Zone = value;
                }

                internal byte Level
                {
                    readonly get => Anonymous.Level;
                    set => Anonymous.Level = value;
                }

                [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
                internal struct _Anonymous_e__Struct
                {
                    internal uint _bitfield;

                    internal uint Zone
                    {
                        [MethodImpl(MethodImplOptions.AggressiveInlining)]
                        readonly get => (uint)_bitfield & 0xfffffff;

                        [MethodImpl(MethodImplOptions.AggressiveInlining)]
                        set => _bitfield = (uint)((_bitfield & ~0xfffffff) | (((uint)value & 0xfffffff) << 0));
                    }

                    internal byte Level
                    {
                        [MethodImpl(MethodImplOptions.AggressiveInlining)]
                        readonly get => (byte)((_bitfield & 0xf0000000) >> 28);

                        [MethodImpl(MethodImplOptions.AggressiveInlining)]
                        set => _bitfield = (uint)((_bitfield & ~0xf0000000) | (((uint)value & 0xf) << 28));
                    }
                }
            }
        }
    }
}
