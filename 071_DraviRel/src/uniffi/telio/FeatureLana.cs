/*
 * Holds two analytics-style settings, a path string and a flag, as an immutable record with value
 * equality, hashing, printing, deconstruction and with-expression copies. It converts them to and
 * from a byte stream through the string and boolean converters. Write emits eventPath before prod,
 * and Read consumes them in that same order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace uniffi.telio {
    internal record FeatureLana : IEquatable<FeatureLana>
    {
        /// <summary>
        /// Declared as non-nullable, but the constructor stores whatever it is given without any
        /// check.
        /// </summary>
        private readonly string _eventPath;
        private readonly bool _prod;
        public FeatureLana(string eventPath, bool prod)
        {
            _eventPath = eventPath;
            _prod = prod;
        }
        /// <summary>
        /// Equality compares this type first, so a derived record never equals a plain instance
        /// with the same path and flag.
        /// </summary>
        protected virtual Type EqualityContract
        {
            get
            {
                return typeof(FeatureLana);
            }
        }
        public string eventPath
        {
            get
            {
                return _eventPath;
            }
            init
            {
                _eventPath = value;
            }
        }
        public bool prod
        {
            get
            {
                return _prod;
            }
            init
            {
                _prod = value;
            }
        }
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            builder.Append("FeatureLana");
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
            builder.Append("eventPath = ");
            // Appends the string itself; a null string appends nothing.
            builder.Append(eventPath);
            builder.Append(", prod = ");
            builder.Append(prod.ToString());
            return true;
        }
        public override int GetHashCode()
        {
            // Folds the contract hash, then the path's hash, then the flag's hash by
            // multiply-then-add; the string's hash follows its characters, so equal paths give
            // equal hashes.
            return (((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295) + EqualityComparer<string>.Default.GetHashCode(_eventPath)) * -1521134295) + EqualityComparer<bool>.Default.GetHashCode(_prod);
        }

        public virtual bool Equals(FeatureLana? other)
        {
            // The default string comparer compares by value and case-sensitively, so "A" and "a"
            // make two records unequal.
            return ((object)this == (object?)other) || ((((object?)other != null) && (EqualityContract == other.EqualityContract)) && (EqualityComparer<string>.Default.Equals(_eventPath, other._eventPath) && EqualityComparer<bool>.Default.Equals(_prod, other._prod)));
        }
        /// <summary>
        /// Backs with-expressions; strings cannot change, so sharing the path reference between
        /// copies has no visible effect.
        /// </summary>
        protected FeatureLana(FeatureLana original)
        {
            _eventPath = original._eventPath;
            _prod = original._prod;
        }
        public void Deconstruct(out string eventPath, out bool prod)
        {
            eventPath = this.eventPath;
            prod = this.prod;
        }
    }

    internal class FfiConverterTypeFeatureLana: FfiConverterRustBuffer<FeatureLana> {
        public static FfiConverterTypeFeatureLana INSTANCE = new FfiConverterTypeFeatureLana();

        /// <summary>
        /// The string is read first, so the boolean is read from whatever follows the string's
        /// encoded bytes.
        /// </summary>
        public override FeatureLana Read(BigEndianStream stream) {
            return new FeatureLana(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Adds the string converter's size for this particular path, which depends on its content,
        /// to the boolean's size.
        /// </summary>
        public override int AllocationSize(FeatureLana value) {
            return FfiConverterString.INSTANCE.AllocationSize(value.eventPath) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.prod);
        }

        public override void Write(FeatureLana value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.eventPath, stream);
            FfiConverterBoolean.INSTANCE.Write(value.prod, stream);
        }
    }
}
