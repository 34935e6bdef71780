/*
 * Converts NudlerException values to and from a big-endian byte stream, giving each of its four
 * variants an integer code from 1 to 4. Read takes the code and then a string message to build the
 * matching variant. Write emits the code for the value's variant. AllocationSize counts the
 * four-byte code plus the message as the string converter sizes it.
 */
using System.Runtime.CompilerServices;

namespace uniffi.nudler {
    internal class FfiConverterTypeNudlerException : FfiConverterRustBuffer<NudlerException>, CallStatusErrorHandler<NudlerException> {
        public override NudlerException Read(BigEndianStream stream) {
            // The leading four-byte integer picks the variant, and the string read next becomes
            // its message; for example, 3 yields DnsRequestFailure.
            int al = stream.ReadInt();
            switch(al) {
                case 1: return new NudlerException.NoNetworkInterface(FfiConverterString.INSTANCE.Read(stream));
                case 2: return new NudlerException.PtrTimerLocked(FfiConverterString.INSTANCE.Read(stream));
                case 3: return new NudlerException.DnsRequestFailure(FfiConverterString.INSTANCE.Read(stream));
                case 4: return new NudlerException.DomainDecodeFailure(FfiConverterString.INSTANCE.Read(stream));
                // Any code outside 1 to 4 throws an InternalException.
                default: throw new InternalException($"invalid error value '{al}' in FfiConverterTypeNudlerException.Read()");
            }
        }

        public override int AllocationSize(NudlerException value) {
            // The 4 is the byte size of the integer code.
            return 4+FfiConverterString.INSTANCE.AllocationSize(value.Message);
        }

        public override void Write(NudlerException value, BigEndianStream stream) {
            // This switch matches on the runtime subtype, so these codes must stay in step with
            // the cases in Read.
            switch(value) {
                case NudlerException.NoNetworkInterface:
                    stream.WriteInt(1);
                    break;
                case NudlerException.PtrTimerLocked:
                    stream.WriteInt(2);
                    break;
                case NudlerException.DnsRequestFailure:
                    stream.WriteInt(3);
                    break;
                case NudlerException.DomainDecodeFailure:
                    stream.WriteInt(4);
                    break;
                default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeNudlerException.Write()");
            }
        }


        /// <summary>
        /// This is the shared converter instance, following the same pattern as
        /// FfiConverterString.INSTANCE.
        /// </summary>
        public static FfiConverterTypeNudlerException INSTANCE = new FfiConverterTypeNudlerException();
    }
}
