/*
 * Encodes and decodes a set of enums across a foreign-function boundary, each as a single integer
 * carried through a BigEndianStream. Every converter here subclasses FfiConverterRustBuffer and
 * has the same four parts: one shared INSTANCE, a Read that takes the next integer and subtracts
 * one, a Write that adds one, and an AllocationSize of 4 for any value. Read checks the shifted
 * number with Enum.IsDefined before casting and throws InternalException for any number the enum
 * does not declare. Read and Write must keep the same offset, because changing only one side would
 * move every decoded member by one position.
 */
using System;
using BrareVan.FendaTo.Core;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;

namespace moose.bridalia {
    /// <summary>
    /// Converts BridaliaFamilyRole to a 4-byte integer and back. The wire number is the enum's
    /// integer value plus one, and Read subtracts that one again, so both sides must keep the same
    /// offset. A member with value 0 is sent as 1, and value 3 as 4.
    /// </summary>
    internal class FfiConverterTypeBridaliaFamilyRole: FfiConverterRustBuffer<BridaliaFamilyRole> {
        /// <summary>
        /// A single converter object is created per class and reused, and the class declares no
        /// instance fields, so this one object can serve every Read, Write and AllocationSize call.
        /// </summary>
        public static FfiConverterTypeBridaliaFamilyRole INSTANCE = new FfiConverterTypeBridaliaFamilyRole();

        public override BridaliaFamilyRole Read(BigEndianStream stream) {
            // Subtracting one undoes the shift that Write adds, so wire 5 becomes enum value 4.
            // Wire 0 becomes -1, which is rejected unless the enum declares -1.
            var value = stream.ReadInt() - 1;
            // The check comes before the cast because a C# cast to an enum accepts any integer;
            // without it, an undeclared number would pass on as an unnamed enum value.
            if (Enum.IsDefined(typeof(BridaliaFamilyRole), value)) {
                return (BridaliaFamilyRole)value;
            } else {
                // The message carries the shifted number rather than the raw wire number, so a
                // wire 9 is reported as 8.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaFamilyRole.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaFamilyRole value) {
            // The size does not depend on the value, which matches Write emitting exactly one
            // integer. Any caller that sizes a buffer from this method gets 4 for every member.
            return 4;
        }

        public override void Write(BridaliaFamilyRole value, BigEndianStream stream) {
            // The cast takes the member's declared numeric value, so gaps in the enum's numbering
            // carry straight through: a member declared as 10 goes out as 11.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Same shifted 4-byte layout as the other converters here, for BridaliaFinishScreen.
    /// </summary>
    internal class FfiConverterTypeBridaliaFinishScreen: FfiConverterRustBuffer<BridaliaFinishScreen> {
        /// <summary>
        /// This shared instance is reached through the static field, so callers do not need to
        /// construct their own converters.
        /// </summary>
        public static FfiConverterTypeBridaliaFinishScreen INSTANCE = new FfiConverterTypeBridaliaFinishScreen();

        public override BridaliaFinishScreen Read(BigEndianStream stream) {
            // The value is shifted back before any check, so both the IsDefined test and the cast
            // see enum values, not wire numbers.
            var value = stream.ReadInt() - 1;
            // Only declared values pass. Wire 1 passes when the enum declares 0, while wire 0
            // would need a member numbered -1.
            if (Enum.IsDefined(typeof(BridaliaFinishScreen), value)) {
                return (BridaliaFinishScreen)value;
            } else {
                // An unknown number ends the read with InternalException instead of falling back
                // to a default member, so a numbering mismatch between the two sides shows up at
                // once.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaFinishScreen.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaFinishScreen value) {
            // Fixed at 4 whatever member is passed, the same as every other converter in this
            // file.
            return 4;
        }

        public override void Write(BridaliaFinishScreen value, BigEndianStream stream) {
            // Write does no IsDefined check, so an undeclared number cast into this enum is still
            // written as that number plus one; only Read rejects it.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaMobileNetworkType using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaMobileNetworkType: FfiConverterRustBuffer<BridaliaMobileNetworkType> {
        /// <summary>
        /// A shared, stateless instance that is used in place of new objects.
        /// </summary>
        public static FfiConverterTypeBridaliaMobileNetworkType INSTANCE = new FfiConverterTypeBridaliaMobileNetworkType();

        public override BridaliaMobileNetworkType Read(BigEndianStream stream) {
            // Worked example: wire 3 gives 2 here, and 2 is then looked up among the declared
            // values.
            var value = stream.ReadInt() - 1;
            // IsDefined receives an int, and it compares that int against the numbers this enum
            // declares.
            if (Enum.IsDefined(typeof(BridaliaMobileNetworkType), value)) {
                return (BridaliaMobileNetworkType)value;
            } else {
                // Decoding stops here instead of returning a value the enum cannot name.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaMobileNetworkType.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaMobileNetworkType value) {
            // Always 4, which matches the single integer that Write emits.
            return 4;
        }

        public override void Write(BridaliaMobileNetworkType value, BigEndianStream stream) {
            // Round trip: a member numbered 2 is written as 3, and Read turns 3 back into 2, which
            // is the same member.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaNetworkInterfaceType using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaNetworkInterfaceType: FfiConverterRustBuffer<BridaliaNetworkInterfaceType> {
        /// <summary>
        /// One instance, reused for every conversion of this enum.
        /// </summary>
        public static FfiConverterTypeBridaliaNetworkInterfaceType INSTANCE = new FfiConverterTypeBridaliaNetworkInterfaceType();

        public override BridaliaNetworkInterfaceType Read(BigEndianStream stream) {
            // Wire 1 becomes 0 here, so a sender that wrote plain, unshifted numbers would have
            // each member read back as the one numbered one lower.
            var value = stream.ReadInt() - 1;
            // Declared values only. A number the enum lacks leads to the throw below, not to a
            // cast.
            if (Enum.IsDefined(typeof(BridaliaNetworkInterfaceType), value)) {
                return (BridaliaNetworkInterfaceType)value;
            } else {
                // The reported value is the one after subtracting one, which is the number
                // actually tested against the enum.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaNetworkInterfaceType.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaNetworkInterfaceType value) {
            // No per-value sizing is needed, because every member takes the same single integer.
            return 4;
        }

        public override void Write(BridaliaNetworkInterfaceType value, BigEndianStream stream) {
            // A member numbered 0 goes out as 1 and a member numbered 4 as 5, always one above its
            // declared number.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaNoNetDetectionMethod using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaNoNetDetectionMethod: FfiConverterRustBuffer<BridaliaNoNetDetectionMethod> {
        /// <summary>
        /// Static instance, shared across all uses of this converter.
        /// </summary>
        public static FfiConverterTypeBridaliaNoNetDetectionMethod INSTANCE = new FfiConverterTypeBridaliaNoNetDetectionMethod();

        public override BridaliaNoNetDetectionMethod Read(BigEndianStream stream) {
            // The offset is removed before the value is validated; for example, wire 7 is tested
            // as 6.
            var value = stream.ReadInt() - 1;
            // A number outside the declared set, such as one only a newer sender knows about,
            // fails this test and is not cast.
            if (Enum.IsDefined(typeof(BridaliaNoNetDetectionMethod), value)) {
                return (BridaliaNoNetDetectionMethod)value;
            } else {
                // The throw reports the shifted number together with the converter's own name, so
                // the message points at this exact enum.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaNoNetDetectionMethod.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaNoNetDetectionMethod value) {
            // Constant 4 for every member of the enum.
            return 4;
        }

        public override void Write(BridaliaNoNetDetectionMethod value, BigEndianStream stream) {
            // The added one keeps the stored number one above the declared value, which Read
            // relies on when it subtracts one.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaNoNetDetectionType using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaNoNetDetectionType: FfiConverterRustBuffer<BridaliaNoNetDetectionType> {
        /// <summary>
        /// Shared instance for this enum's conversions.
        /// </summary>
        public static FfiConverterTypeBridaliaNoNetDetectionType INSTANCE = new FfiConverterTypeBridaliaNoNetDetectionType();

        public override BridaliaNoNetDetectionType Read(BigEndianStream stream) {
            // Reverses Write's plus one: wire 2 is tested as 1.
            var value = stream.ReadInt() - 1;
            // The cast is reached only for numbers the enum declares.
            if (Enum.IsDefined(typeof(BridaliaNoNetDetectionType), value)) {
                return (BridaliaNoNetDetectionType)value;
            } else {
                // Any other number ends decoding with InternalException.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaNoNetDetectionType.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaNoNetDetectionType value) {
            // 4 for all values, the same as the other converters here.
            return 4;
        }

        public override void Write(BridaliaNoNetDetectionType value, BigEndianStream stream) {
            // No validation happens on this side; the member's number plus one is written as it
            // is.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaNoNetStatus using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaNoNetStatus: FfiConverterRustBuffer<BridaliaNoNetStatus> {
        /// <summary>
        /// One instance, used by every caller through INSTANCE.
        /// </summary>
        public static FfiConverterTypeBridaliaNoNetStatus INSTANCE = new FfiConverterTypeBridaliaNoNetStatus();

        public override BridaliaNoNetStatus Read(BigEndianStream stream) {
            // Wire 4 becomes 3 before the lookup; wire 0 becomes -1 and is rejected unless -1 is
            // declared.
            var value = stream.ReadInt() - 1;
            // The check guards the cast below, which would otherwise accept any integer.
            if (Enum.IsDefined(typeof(BridaliaNoNetStatus), value)) {
                return (BridaliaNoNetStatus)value;
            } else {
                // A failed lookup throws here and does not return a default status.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaNoNetStatus.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaNoNetStatus value) {
            // The size is the same for every status value.
            return 4;
        }

        public override void Write(BridaliaNoNetStatus value, BigEndianStream stream) {
            // The written integer is always one more than the status's declared number.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaNotificationCategory using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaNotificationCategory: FfiConverterRustBuffer<BridaliaNotificationCategory> {
        /// <summary>
        /// Reused instance for notification category conversions.
        /// </summary>
        public static FfiConverterTypeBridaliaNotificationCategory INSTANCE = new FfiConverterTypeBridaliaNotificationCategory();

        public override BridaliaNotificationCategory Read(BigEndianStream stream) {
            // Subtracting one turns wire 6 into 5, which is then matched against the declared
            // categories.
            var value = stream.ReadInt() - 1;
            // A category number this enum does not declare leads to the exception below.
            if (Enum.IsDefined(typeof(BridaliaNotificationCategory), value)) {
                return (BridaliaNotificationCategory)value;
            } else {
                // The message names this converter and the shifted number, for example -1 when the
                // wire held 0.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaNotificationCategory.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaNotificationCategory value) {
            // Fixed 4 for every category.
            return 4;
        }

        public override void Write(BridaliaNotificationCategory value, BigEndianStream stream) {
            // A category numbered 5 goes out as 6.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaOptBool. Like the rest it goes through the shifted integer form, not a
    /// one-byte boolean, so its size is 4 as well.
    /// </summary>
    internal class FfiConverterTypeBridaliaOptBool: FfiConverterRustBuffer<BridaliaOptBool> {
        /// <summary>
        /// Single shared instance for this enum.
        /// </summary>
        public static FfiConverterTypeBridaliaOptBool INSTANCE = new FfiConverterTypeBridaliaOptBool();

        public override BridaliaOptBool Read(BigEndianStream stream) {
            // Takes a whole integer from the stream, so a value written as a single byte would not
            // line up with this read.
            var value = stream.ReadInt() - 1;
            // Only declared members are accepted; any other number, including -1 from a wire 0, is
            // refused.
            if (Enum.IsDefined(typeof(BridaliaOptBool), value)) {
                return (BridaliaOptBool)value;
            } else {
                // An undeclared number throws here and is not treated as one of the declared
                // members.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaOptBool.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaOptBool value) {
            // 4 for every value of this enum, matching the integer read above.
            return 4;
        }

        public override void Write(BridaliaOptBool value, BigEndianStream stream) {
            // The stored number sits one above the member's declared value, so a member numbered 1
            // is written as 2.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaScanStatus using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaScanStatus: FfiConverterRustBuffer<BridaliaScanStatus> {
        /// <summary>
        /// Shared converter instance.
        /// </summary>
        public static FfiConverterTypeBridaliaScanStatus INSTANCE = new FfiConverterTypeBridaliaScanStatus();

        public override BridaliaScanStatus Read(BigEndianStream stream) {
            // Wire 3 becomes 2 before it is checked.
            var value = stream.ReadInt() - 1;
            // Only declared scan statuses pass this test.
            if (Enum.IsDefined(typeof(BridaliaScanStatus), value)) {
                return (BridaliaScanStatus)value;
            } else {
                // Any other number raises InternalException, which carries the shifted value.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaScanStatus.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaScanStatus value) {
            // Constant size for every status.
            return 4;
        }

        public override void Write(BridaliaScanStatus value, BigEndianStream stream) {
            // Written as the status's number plus one, which Read reverses.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaServerGroup using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaServerGroup: FfiConverterRustBuffer<BridaliaServerGroup> {
        /// <summary>
        /// One instance, reached through INSTANCE.
        /// </summary>
        public static FfiConverterTypeBridaliaServerGroup INSTANCE = new FfiConverterTypeBridaliaServerGroup();

        public override BridaliaServerGroup Read(BigEndianStream stream) {
            // The plus-one offset is removed first; for example, wire 10 is tested as 9.
            var value = stream.ReadInt() - 1;
            // Server group numbers that are not declared are refused before the cast.
            if (Enum.IsDefined(typeof(BridaliaServerGroup), value)) {
                return (BridaliaServerGroup)value;
            } else {
                // Unknown numbers stop decoding at this point.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaServerGroup.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaServerGroup value) {
            // Every server group value takes the same 4.
            return 4;
        }

        public override void Write(BridaliaServerGroup value, BigEndianStream stream) {
            // A group numbered 9 goes out as 10.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaServerListSource using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaServerListSource: FfiConverterRustBuffer<BridaliaServerListSource> {
        /// <summary>
        /// Shared, stateless instance.
        /// </summary>
        public static FfiConverterTypeBridaliaServerListSource INSTANCE = new FfiConverterTypeBridaliaServerListSource();

        public override BridaliaServerListSource Read(BigEndianStream stream) {
            // Wire 2 becomes 1 before the lookup.
            var value = stream.ReadInt() - 1;
            // Accepts only the numbers this enum declares.
            if (Enum.IsDefined(typeof(BridaliaServerListSource), value)) {
                return (BridaliaServerListSource)value;
            } else {
                // The throw reports the shifted number, the same number that failed the lookup.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaServerListSource.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaServerListSource value) {
            // 4, whatever the source value is.
            return 4;
        }

        public override void Write(BridaliaServerListSource value, BigEndianStream stream) {
            // The offset added here must match the one subtracted in Read.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaServerSelectionRule using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaServerSelectionRule: FfiConverterRustBuffer<BridaliaServerSelectionRule> {
        /// <summary>
        /// Single instance used for every conversion of this enum.
        /// </summary>
        public static FfiConverterTypeBridaliaServerSelectionRule INSTANCE = new FfiConverterTypeBridaliaServerSelectionRule();

        public override BridaliaServerSelectionRule Read(BigEndianStream stream) {
            // The offset is removed before validation: wire 1 is tested as 0.
            var value = stream.ReadInt() - 1;
            // A selection rule number that the enum lacks leads to the throw below, not to a cast.
            if (Enum.IsDefined(typeof(BridaliaServerSelectionRule), value)) {
                return (BridaliaServerSelectionRule)value;
            } else {
                // The message names this converter, so a failure can be traced to this enum.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaServerSelectionRule.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaServerSelectionRule value) {
            // Fixed at 4.
            return 4;
        }

        public override void Write(BridaliaServerSelectionRule value, BigEndianStream stream) {
            // A rule numbered 0 goes out as 1, and Read turns 1 back into 0.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaServerType using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaServerType: FfiConverterRustBuffer<BridaliaServerType> {
        /// <summary>
        /// Shared instance for server type conversions.
        /// </summary>
        public static FfiConverterTypeBridaliaServerType INSTANCE = new FfiConverterTypeBridaliaServerType();

        public override BridaliaServerType Read(BigEndianStream stream) {
            // Wire 8 becomes 7 here.
            var value = stream.ReadInt() - 1;
            // Only declared server types pass this test.
            if (Enum.IsDefined(typeof(BridaliaServerType), value)) {
                return (BridaliaServerType)value;
            } else {
                // Unknown numbers throw rather than returning an unnamed server type.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaServerType.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaServerType value) {
            // The same size for every value.
            return 4;
        }

        public override void Write(BridaliaServerType value, BigEndianStream stream) {
            // Written as the member's number plus one.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaShowApplicationIn using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaShowApplicationIn: FfiConverterRustBuffer<BridaliaShowApplicationIn> {
        /// <summary>
        /// One reused instance.
        /// </summary>
        public static FfiConverterTypeBridaliaShowApplicationIn INSTANCE = new FfiConverterTypeBridaliaShowApplicationIn();

        public override BridaliaShowApplicationIn Read(BigEndianStream stream) {
            // Subtracting one turns wire 2 into 1 before the check.
            var value = stream.ReadInt() - 1;
            // An undeclared number does not reach the cast.
            if (Enum.IsDefined(typeof(BridaliaShowApplicationIn), value)) {
                return (BridaliaShowApplicationIn)value;
            } else {
                // Raises InternalException with the shifted value.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaShowApplicationIn.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaShowApplicationIn value) {
            // 4 for every member.
            return 4;
        }

        public override void Write(BridaliaShowApplicationIn value, BigEndianStream stream) {
            // The member's declared number plus one goes on the stream.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaStartPoint using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaStartPoint: FfiConverterRustBuffer<BridaliaStartPoint> {
        /// <summary>
        /// Shared converter instance.
        /// </summary>
        public static FfiConverterTypeBridaliaStartPoint INSTANCE = new FfiConverterTypeBridaliaStartPoint();

        public override BridaliaStartPoint Read(BigEndianStream stream) {
            // Wire 4 is tested as 3.
            var value = stream.ReadInt() - 1;
            // Only numbers declared by this enum are cast.
            if (Enum.IsDefined(typeof(BridaliaStartPoint), value)) {
                return (BridaliaStartPoint)value;
            } else {
                // Any other number ends the read here.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaStartPoint.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaStartPoint value) {
            // Constant 4 for every start point.
            return 4;
        }

        public override void Write(BridaliaStartPoint value, BigEndianStream stream) {
            // A start point numbered 3 is written as 4.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaUiComponents. IsDefined accepts only single declared values, so a
    /// number that combines several members is rejected here.
    /// </summary>
    internal class FfiConverterTypeBridaliaUiComponents: FfiConverterRustBuffer<BridaliaUiComponents> {
        /// <summary>
        /// One instance, shared by all callers.
        /// </summary>
        public static FfiConverterTypeBridaliaUiComponents INSTANCE = new FfiConverterTypeBridaliaUiComponents();

        public override BridaliaUiComponents Read(BigEndianStream stream) {
            // The offset is removed first, so a combined number such as 3 would have arrived on
            // the wire as 4.
            var value = stream.ReadInt() - 1;
            // This test looks at the whole number at once, not at its separate bits.
            if (Enum.IsDefined(typeof(BridaliaUiComponents), value)) {
                return (BridaliaUiComponents)value;
            } else {
                // The throw reports the combined, shifted number that failed the test.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaUiComponents.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaUiComponents value) {
            // 4 for any value, including combined ones.
            return 4;
        }

        public override void Write(BridaliaUiComponents value, BigEndianStream stream) {
            // A combination of members cast into this enum is still written, as its number plus
            // one, even though Read would refuse it.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaUiLanguage using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaUiLanguage: FfiConverterRustBuffer<BridaliaUiLanguage> {
        /// <summary>
        /// Shared instance for language conversions.
        /// </summary>
        public static FfiConverterTypeBridaliaUiLanguage INSTANCE = new FfiConverterTypeBridaliaUiLanguage();

        public override BridaliaUiLanguage Read(BigEndianStream stream) {
            // Wire 12 becomes 11 before the lookup.
            var value = stream.ReadInt() - 1;
            // A language number this enum does not declare is rejected here.
            if (Enum.IsDefined(typeof(BridaliaUiLanguage), value)) {
                return (BridaliaUiLanguage)value;
            } else {
                // The message names this converter and the shifted number.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaUiLanguage.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaUiLanguage value) {
            // The size does not depend on which language is passed.
            return 4;
        }

        public override void Write(BridaliaUiLanguage value, BigEndianStream stream) {
            // Written as the language's number plus one.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaUserInterfaceItemType using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaUserInterfaceItemType: FfiConverterRustBuffer<BridaliaUserInterfaceItemType> {
        /// <summary>
        /// Reused instance for this enum.
        /// </summary>
        public static FfiConverterTypeBridaliaUserInterfaceItemType INSTANCE = new FfiConverterTypeBridaliaUserInterfaceItemType();

        public override BridaliaUserInterfaceItemType Read(BigEndianStream stream) {
            // Wire 1 becomes 0 before it is checked.
            var value = stream.ReadInt() - 1;
            // Declared item types only.
            if (Enum.IsDefined(typeof(BridaliaUserInterfaceItemType), value)) {
                return (BridaliaUserInterfaceItemType)value;
            } else {
                // Unknown item type numbers end decoding with InternalException.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaUserInterfaceItemType.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaUserInterfaceItemType value) {
            // Fixed 4.
            return 4;
        }

        public override void Write(BridaliaUserInterfaceItemType value, BigEndianStream stream) {
            // An item type numbered 0 goes out as 1.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaVpnAutoConnectType using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaVpnAutoConnectType: FfiConverterRustBuffer<BridaliaVpnAutoConnectType> {
        /// <summary>
        /// Shared instance.
        /// </summary>
        public static FfiConverterTypeBridaliaVpnAutoConnectType INSTANCE = new FfiConverterTypeBridaliaVpnAutoConnectType();

        public override BridaliaVpnAutoConnectType Read(BigEndianStream stream) {
            // Wire 3 is tested as 2.
            var value = stream.ReadInt() - 1;
            // The cast runs only for declared auto-connect types.
            if (Enum.IsDefined(typeof(BridaliaVpnAutoConnectType), value)) {
                return (BridaliaVpnAutoConnectType)value;
            } else {
                // Any other number throws here.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaVpnAutoConnectType.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaVpnAutoConnectType value) {
            // 4 for every value.
            return 4;
        }

        public override void Write(BridaliaVpnAutoConnectType value, BigEndianStream stream) {
            // The declared number plus one; Read subtracts the one again.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaVpnConnectionAfterQuittingType using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaVpnConnectionAfterQuittingType: FfiConverterRustBuffer<BridaliaVpnConnectionAfterQuittingType> {
        /// <summary>
        /// One instance, used through INSTANCE.
        /// </summary>
        public static FfiConverterTypeBridaliaVpnConnectionAfterQuittingType INSTANCE = new FfiConverterTypeBridaliaVpnConnectionAfterQuittingType();

        public override BridaliaVpnConnectionAfterQuittingType Read(BigEndianStream stream) {
            // The offset is removed before validation; for example, wire 2 is tested as 1.
            var value = stream.ReadInt() - 1;
            // Only numbers declared by this enum are accepted.
            if (Enum.IsDefined(typeof(BridaliaVpnConnectionAfterQuittingType), value)) {
                return (BridaliaVpnConnectionAfterQuittingType)value;
            } else {
                // Raises InternalException with the shifted value and this converter's name.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaVpnConnectionAfterQuittingType.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaVpnConnectionAfterQuittingType value) {
            // Constant size for every value.
            return 4;
        }

        public override void Write(BridaliaVpnConnectionAfterQuittingType value, BigEndianStream stream) {
            // A member numbered 1 goes out as 2.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaVpnConnectionPreset using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaVpnConnectionPreset: FfiConverterRustBuffer<BridaliaVpnConnectionPreset> {
        /// <summary>
        /// Shared preset converter instance.
        /// </summary>
        public static FfiConverterTypeBridaliaVpnConnectionPreset INSTANCE = new FfiConverterTypeBridaliaVpnConnectionPreset();

        public override BridaliaVpnConnectionPreset Read(BigEndianStream stream) {
            // Wire 5 becomes 4 here.
            var value = stream.ReadInt() - 1;
            // Undeclared preset numbers are refused.
            if (Enum.IsDefined(typeof(BridaliaVpnConnectionPreset), value)) {
                return (BridaliaVpnConnectionPreset)value;
            } else {
                // Decoding stops with InternalException at the first unknown preset.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaVpnConnectionPreset.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaVpnConnectionPreset value) {
            // 4 for every preset.
            return 4;
        }

        public override void Write(BridaliaVpnConnectionPreset value, BigEndianStream stream) {
            // Written as the preset's number plus one.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaVpnConnectionProtocol. It has its own converter, separate from the
    /// Current variant, and each must be paired with its own enum.
    /// </summary>
    internal class FfiConverterTypeBridaliaVpnConnectionProtocol: FfiConverterRustBuffer<BridaliaVpnConnectionProtocol> {
        /// <summary>
        /// Single instance for this enum.
        /// </summary>
        public static FfiConverterTypeBridaliaVpnConnectionProtocol INSTANCE = new FfiConverterTypeBridaliaVpnConnectionProtocol();

        public override BridaliaVpnConnectionProtocol Read(BigEndianStream stream) {
            // Shifted back by one before the lookup, exactly as in the Current converter.
            var value = stream.ReadInt() - 1;
            // The lookup uses this enum only, so a number declared only by the Current enum fails
            // here even if the two enums look alike.
            if (Enum.IsDefined(typeof(BridaliaVpnConnectionProtocol), value)) {
                return (BridaliaVpnConnectionProtocol)value;
            } else {
                // The message names this converter, which tells the two protocol converters apart
                // when one of them fails.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaVpnConnectionProtocol.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaVpnConnectionProtocol value) {
            // Fixed 4.
            return 4;
        }

        public override void Write(BridaliaVpnConnectionProtocol value, BigEndianStream stream) {
            // Written with the same plus-one offset as its Current counterpart.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaVpnConnectionProtocolCurrent, kept apart from
    /// BridaliaVpnConnectionProtocol.
    /// </summary>
    internal class FfiConverterTypeBridaliaVpnConnectionProtocolCurrent: FfiConverterRustBuffer<BridaliaVpnConnectionProtocolCurrent> {
        /// <summary>
        /// Shared instance for the Current variant.
        /// </summary>
        public static FfiConverterTypeBridaliaVpnConnectionProtocolCurrent INSTANCE = new FfiConverterTypeBridaliaVpnConnectionProtocolCurrent();

        public override BridaliaVpnConnectionProtocolCurrent Read(BigEndianStream stream) {
            // Wire 2 is tested as 1.
            var value = stream.ReadInt() - 1;
            // Checked against this Current enum only, not against BridaliaVpnConnectionProtocol.
            if (Enum.IsDefined(typeof(BridaliaVpnConnectionProtocolCurrent), value)) {
                return (BridaliaVpnConnectionProtocolCurrent)value;
            } else {
                // An unknown number throws here.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaVpnConnectionProtocolCurrent.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaVpnConnectionProtocolCurrent value) {
            // 4 for every value.
            return 4;
        }

        public override void Write(BridaliaVpnConnectionProtocolCurrent value, BigEndianStream stream) {
            // The member's number plus one.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaVpnConnectionTechnology, separate from the Current variant.
    /// </summary>
    internal class FfiConverterTypeBridaliaVpnConnectionTechnology: FfiConverterRustBuffer<BridaliaVpnConnectionTechnology> {
        /// <summary>
        /// One reused instance.
        /// </summary>
        public static FfiConverterTypeBridaliaVpnConnectionTechnology INSTANCE = new FfiConverterTypeBridaliaVpnConnectionTechnology();

        public override BridaliaVpnConnectionTechnology Read(BigEndianStream stream) {
            // The plus-one offset is removed first.
            var value = stream.ReadInt() - 1;
            // The lookup uses this enum's declared values, not those of the Current variant.
            if (Enum.IsDefined(typeof(BridaliaVpnConnectionTechnology), value)) {
                return (BridaliaVpnConnectionTechnology)value;
            } else {
                // Unknown technology numbers end the read here.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaVpnConnectionTechnology.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaVpnConnectionTechnology value) {
            // Constant 4.
            return 4;
        }

        public override void Write(BridaliaVpnConnectionTechnology value, BigEndianStream stream) {
            // A technology numbered 2 goes out as 3.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaVpnConnectionTechnologyCurrent, kept apart from
    /// BridaliaVpnConnectionTechnology.
    /// </summary>
    internal class FfiConverterTypeBridaliaVpnConnectionTechnologyCurrent: FfiConverterRustBuffer<BridaliaVpnConnectionTechnologyCurrent> {
        /// <summary>
        /// Shared instance for the Current variant.
        /// </summary>
        public static FfiConverterTypeBridaliaVpnConnectionTechnologyCurrent INSTANCE = new FfiConverterTypeBridaliaVpnConnectionTechnologyCurrent();

        public override BridaliaVpnConnectionTechnologyCurrent Read(BigEndianStream stream) {
            // Wire 1 becomes 0 before the check.
            var value = stream.ReadInt() - 1;
            // Validated only against this Current enum.
            if (Enum.IsDefined(typeof(BridaliaVpnConnectionTechnologyCurrent), value)) {
                return (BridaliaVpnConnectionTechnologyCurrent)value;
            } else {
                // Raises InternalException with the shifted number.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaVpnConnectionTechnologyCurrent.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaVpnConnectionTechnologyCurrent value) {
            // 4 for any value.
            return 4;
        }

        public override void Write(BridaliaVpnConnectionTechnologyCurrent value, BigEndianStream stream) {
            // Written as its number plus one, the same as the non-Current converter.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converter for BridaliaVpnConnectionTrigger using the plus-one wire offset.
    /// </summary>
    internal class FfiConverterTypeBridaliaVpnConnectionTrigger: FfiConverterRustBuffer<BridaliaVpnConnectionTrigger> {
        /// <summary>
        /// Shared trigger converter.
        /// </summary>
        public static FfiConverterTypeBridaliaVpnConnectionTrigger INSTANCE = new FfiConverterTypeBridaliaVpnConnectionTrigger();

        public override BridaliaVpnConnectionTrigger Read(BigEndianStream stream) {
            // Wire 4 is tested as 3.
            var value = stream.ReadInt() - 1;
            // Only declared triggers pass this test.
            if (Enum.IsDefined(typeof(BridaliaVpnConnectionTrigger), value)) {
                return (BridaliaVpnConnectionTrigger)value;
            } else {
                // An unknown trigger number throws here and is not cast.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeBridaliaVpnConnectionTrigger.Read()", value));
            }
        }

        public override int AllocationSize(BridaliaVpnConnectionTrigger value) {
            // Fixed 4 for every trigger.
            return 4;
        }

        public override void Write(BridaliaVpnConnectionTrigger value, BigEndianStream stream) {
            // A trigger numbered 3 is written as 4.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converts TrackerError with the same plus-one, 4-sized integer form as the other converters
    /// in this file.
    /// </summary>
    internal class FfiConverterTypeTrackerError: FfiConverterRustBuffer<TrackerError> {
        /// <summary>
        /// Shared instance.
        /// </summary>
        public static FfiConverterTypeTrackerError INSTANCE = new FfiConverterTypeTrackerError();

        public override TrackerError Read(BigEndianStream stream) {
            // Wire 2 becomes 1 before the lookup.
            var value = stream.ReadInt() - 1;
            // Only declared TrackerError numbers are cast.
            if (Enum.IsDefined(typeof(TrackerError), value)) {
                return (TrackerError)value;
            } else {
                // An unknown error number raises InternalException, so decoding an error value can
                // itself fail.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeTrackerError.Read()", value));
            }
        }

        public override int AllocationSize(TrackerError value) {
            // Constant 4 for every TrackerError value.
            return 4;
        }

        public override void Write(TrackerError value, BigEndianStream stream) {
            // The error's number plus one goes on the stream.
            stream.WriteInt((int)value + 1);
        }
    }

}
namespace moose.bridalia {
    /// <summary>
    /// Converts UserConsent with the same plus-one, 4-sized integer form as the other converters in
    /// this file.
    /// </summary>
    internal class FfiConverterTypeUserConsent: FfiConverterRustBuffer<UserConsent> {
        /// <summary>
        /// Shared instance.
        /// </summary>
        public static FfiConverterTypeUserConsent INSTANCE = new FfiConverterTypeUserConsent();

        public override UserConsent Read(BigEndianStream stream) {
            // Wire 1 becomes 0; wire 0 becomes -1 and fails unless -1 is declared.
            var value = stream.ReadInt() - 1;
            // An undeclared consent number does not reach the cast.
            if (Enum.IsDefined(typeof(UserConsent), value)) {
                return (UserConsent)value;
            } else {
                // The throw reports the shifted number and this converter's name.
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeUserConsent.Read()", value));
            }
        }

        public override int AllocationSize(UserConsent value) {
            // 4 for every consent value.
            return 4;
        }

        public override void Write(UserConsent value, BigEndianStream stream) {
            // A consent value numbered 1 goes out as 2, and Read turns it back into 1.
            stream.WriteInt((int)value + 1);
        }
    }

}
