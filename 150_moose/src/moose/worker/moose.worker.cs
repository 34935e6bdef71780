/*
 * Bridges a native library and managed code. It encodes and decodes two error types in a
 * big-endian byte buffer, and it sends native calls on to three managed callback interfaces. Each
 * dispatcher turns a numeric handle back into the managed object, picks a method by index, reads
 * that method's arguments from the passed buffer in a fixed order, calls the object, and writes
 * the result or the error into outBuf. The returned integer tells the caller how to read outBuf:
 * as a result, as a typed error, or as a plain error message. On every dispatcher, index 0
 * releases the handle instead of calling a method.
 */
#pragma warning disable 168
#pragma warning disable 219
#pragma warning disable 8625
#pragma warning disable CS8625
using System;
using System.Runtime.InteropServices;

namespace moose.worker {
    /// <summary>
    /// Converts ClientException to and from a buffer laid out as a four-byte integer tag followed
    /// by the variant's fields. Tag 1 is the only variant handled here: InternalException, whose
    /// single field is its message string.
    /// </summary>
    internal class FfiConverterTypeClientException: FfiConverterRustBuffer<ClientException> , CallStatusErrorHandler<ClientException> { 
        public static FfiConverterTypeClientException INSTANCE = new FfiConverterTypeClientException();

        /// <summary>
        /// Reads the tag first. For tag 1, the next item in the stream is the message string, so
        /// the read position moves past both. Any other tag means the two sides disagree on the
        /// error layout, and InternalException is thrown.
        /// </summary>
        public override ClientException Read(BigEndianStream stream) {
            var value = stream.ReadInt();
            switch(value) {
            case 1: return new ClientException.InternalException(FfiConverterString.INSTANCE.Read(stream));
            default: throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeClientException.Read()", value));
            }
        }

        /// <summary>
        /// The size in bytes is 4 for the integer tag plus what the string converter reports for
        /// the message. For example, a message that encodes to 10 bytes gives 14.
        /// </summary>
        public override int AllocationSize(ClientException value) {
            return 4
            + FfiConverterString.INSTANCE.AllocationSize(value.Message);
        }

        /// <summary>
        /// Picks the tag by runtime type with a type pattern, so a subclass of InternalException
        /// also takes tag 1. Any other ClientException falls to the default branch and throws.
        /// </summary>
        public override void Write(ClientException value, BigEndianStream stream) {
            switch (value) {
                case ClientException.InternalException:
                    stream.WriteInt(1);
                    break;
                default:
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeClientException.Write()", value));
            }
        }
    }

    /// <summary>
    /// Uses the same tag scheme as the ClientException converter above. It serves the errors raised
    /// by the two listener callback interfaces.
    /// </summary>
    internal class FfiConverterTypeListenerException: FfiConverterRustBuffer<ListenerException> , CallStatusErrorHandler<ListenerException> { 
        public static FfiConverterTypeListenerException INSTANCE = new FfiConverterTypeListenerException();

        public override ListenerException Read(BigEndianStream stream) {
            var value = stream.ReadInt();
            switch(value) {
            case 1: return new ListenerException.InternalException(FfiConverterString.INSTANCE.Read(stream));
            default: throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeListenerException.Read()", value));
            }
        }

        public override int AllocationSize(ListenerException value) {
            return 4
            + FfiConverterString.INSTANCE.AllocationSize(value.Message);
        }

        public override void Write(ListenerException value, BigEndianStream stream) {
            switch (value) {
                case ListenerException.InternalException:
                    stream.WriteInt(1);
                    break;
                default:
                throw new InternalException(String.Format("invalid error value '{0}' in FfiConverterTypeListenerException.Write()", value));
            }
        }
    }

    
    
    /// <summary>
    /// Status codes a dispatcher returns to the native caller. SUCCESS means outBuf holds the
    /// method's encoded result. ERROR means it holds an encoded typed exception. UNEXPECTED_ERROR
    /// means it holds a plain message string or was left as the caller passed it.
    /// </summary>
    internal static class UniffiCallbackResponseCode {
        public static int SUCCESS = 0;
        public static int ERROR = 1;
        public static int UNEXPECTED_ERROR = 2;
    }
    /// <summary>
    /// The Cdecl signature the native side calls through: the object handle, the method index, a
    /// pointer and length for the encoded arguments, and outBuf for the reply. The int return value
    /// is one of the UniffiCallbackResponseCode values.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int ForeignCallback(ulong handle, uint method, IntPtr argsData, int argsLength, ref RustBuffer outBuf);

    internal class ForeignCallbackTypeSendErrorListener
    {
        /// <summary>
        /// A single delegate wraps INSTANCE_FUNC and is built once when the class is initialized,
        /// so the same delegate object is handed out every time.
        /// </summary>
        public static readonly ForeignCallback INSTANCE = new ForeignCallback(INSTANCE_FUNC);
        private static int INSTANCE_FUNC(ulong handle, uint method, IntPtr argsData, int argsLength, ref RustBuffer outBuf) {
            // The handle is lifted before the switch, so even the release in case 0 looks the
            // object up first.
            var cb = FfiConverterTypeSendErrorListener.INSTANCE.Lift(handle);
            switch ((uint)method) {
                // Index 0 releases the handle through Drop and returns 0, the same value as
                // SUCCESS. It does not write outBuf.
                case 0: {
                    // 0 means "no error", 1 means "error".
                    FfiConverterTypeSendErrorListener.INSTANCE.Drop(handle);
                    return 0;
                }

                case 1: {
                    // The argument stream is built from argsData and argsLength and decoded inside
                    // the invoke helper. Because both happen within the try, a decoding failure
                    // also lands in the catch blocks below.
                    try {
                        // Call the callback.
                        outBuf = InvokeSendFailed(cb, RustBuffer.MemoryStream(argsData, argsLength));
                        return UniffiCallbackResponseCode.SUCCESS;
                    }   catch (ListenerException e) {
                        // Catch errors and serialize them into a buffer.
                        outBuf = FfiConverterTypeListenerException.INSTANCE.Lower(e);
                        return UniffiCallbackResponseCode.ERROR;
                    }
                    
                    catch (Exception e) {
                        // Catch unexpected errors and serialize them into a buffer.
                        try {
                            // Only the exception message reaches the caller; the exception type
                            // and stack trace are dropped. If encoding the message itself throws,
                            // outBuf keeps whatever the caller passed in.
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, just give up
                        }
                        return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                }

                // An unknown index returns UNEXPECTED_ERROR and leaves outBuf untouched.
                default: {
                    // This should never happen, because an out of bounds method index won't
                    // ever be used.
                    return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                }
            }
        }

        
    /// <summary>
    /// C# evaluates arguments left to right, so the stream is read in exactly this order: the
    /// cause, a 32-bit integer, then a string. The native encoder has to write them in the same
    /// order.
    /// </summary>
    private static RustBuffer InvokeSendFailed(SendErrorListener @callback, BigEndianStream stream) {
        @callback.SendFailed(
                FfiConverterTypeSendErrorCause.INSTANCE.Read(stream),
                FfiConverterInt32.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream)
                );
        // SendFailed returns nothing, so the reply is an empty buffer.
        return new RustBuffer();
    }
    
    
        
    }
    
    /// <summary>
    /// Dispatcher for SentEventListener. Index 1 calls EventSent and index 2 calls EventDiscarded,
    /// each with one string argument. A ListenerException from either one becomes an ERROR reply.
    /// </summary>
    internal class ForeignCallbackTypeSentEventListener
    {
        public static readonly ForeignCallback INSTANCE = new ForeignCallback(INSTANCE_FUNC);
        private static int INSTANCE_FUNC(ulong handle, uint method, IntPtr argsData, int argsLength, ref RustBuffer outBuf) {
            var cb = FfiConverterTypeSentEventListener.INSTANCE.Lift(handle);
            switch ((uint)method) {
                case 0: {
                    // 0 means "no error", 1 means "error".
                    FfiConverterTypeSentEventListener.INSTANCE.Drop(handle);
                    return 0;
                }

                case 1: {
                    try {
                        // Call the callback.
                        outBuf = InvokeEventSent(cb, RustBuffer.MemoryStream(argsData, argsLength));
                        return UniffiCallbackResponseCode.SUCCESS;
                    }   catch (ListenerException e) {
                        // Catch errors and serialize them into a buffer.
                        outBuf = FfiConverterTypeListenerException.INSTANCE.Lower(e);
                        return UniffiCallbackResponseCode.ERROR;
                    }
                    
                    catch (Exception e) {
                        // Catch unexpected errors and serialize them into a buffer.
                        try {
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, just give up
                        }
                        return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                }
                // Handles errors the same way as index 1; only the method that gets called
                // differs.
                case 2: {
                    try {
                        // Call the callback.
                        outBuf = InvokeEventDiscarded(cb, RustBuffer.MemoryStream(argsData, argsLength));
                        return UniffiCallbackResponseCode.SUCCESS;
                    }   catch (ListenerException e) {
                        // Catch errors and serialize them into a buffer.
                        outBuf = FfiConverterTypeListenerException.INSTANCE.Lower(e);
                        return UniffiCallbackResponseCode.ERROR;
                    }
                    
                    catch (Exception e) {
                        // Catch unexpected errors and serialize them into a buffer.
                        try {
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, just give up
                        }
                        return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                }

                default: {
                    // This should never happen, because an out of bounds method index won't
                    // ever be used.
                    return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                }
            }
        }

        
    /// <summary>
    /// Reads one string and passes it to EventSent. The empty buffer it returns signals that there
    /// is no return value.
    /// </summary>
    private static RustBuffer InvokeEventSent(SentEventListener @callback, BigEndianStream stream) {
        @callback.EventSent(
                FfiConverterString.INSTANCE.Read(stream)
                );
        return new RustBuffer();
    }
    
        
    /// <summary>
    /// Works like InvokeEventSent, but reads the string for the discarded case and passes it to
    /// EventDiscarded.
    /// </summary>
    private static RustBuffer InvokeEventDiscarded(SentEventListener @callback, BigEndianStream stream) {
        @callback.EventDiscarded(
                FfiConverterString.INSTANCE.Read(stream)
                );
        return new RustBuffer();
    }
    
        
    }
    
    /// <summary>
    /// Dispatcher for UniFfiHttpClient with three methods: 1 is Post, 2 is Configure, and 3 is
    /// Close. Unlike the listener dispatchers, the typed error caught here is ClientException,
    /// which is encoded with its own converter.
    /// </summary>
    internal class ForeignCallbackTypeUniFfiHttpClient
    {
        public static readonly ForeignCallback INSTANCE = new ForeignCallback(INSTANCE_FUNC);
        private static int INSTANCE_FUNC(ulong handle, uint method, IntPtr argsData, int argsLength, ref RustBuffer outBuf) {
            var cb = FfiConverterTypeUniFfiHttpClient.INSTANCE.Lift(handle);
            switch ((uint)method) {
                case 0: {
                    // 0 means "no error", 1 means "error".
                    FfiConverterTypeUniFfiHttpClient.INSTANCE.Drop(handle);
                    return 0;
                }

                case 1: {
                    try {
                        // Call the callback.
                        outBuf = InvokePost(cb, RustBuffer.MemoryStream(argsData, argsLength));
                        return UniffiCallbackResponseCode.SUCCESS;
                    }   catch (ClientException e) {
                        // Catch errors and serialize them into a buffer.
                        outBuf = FfiConverterTypeClientException.INSTANCE.Lower(e);
                        return UniffiCallbackResponseCode.ERROR;
                    }
                    
                    catch (Exception e) {
                        // Catch unexpected errors and serialize them into a buffer.
                        try {
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, just give up
                        }
                        return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                }
                case 2: {
                    try {
                        // Call the callback.
                        outBuf = InvokeConfigure(cb, RustBuffer.MemoryStream(argsData, argsLength));
                        return UniffiCallbackResponseCode.SUCCESS;
                    }   catch (ClientException e) {
                        // Catch errors and serialize them into a buffer.
                        outBuf = FfiConverterTypeClientException.INSTANCE.Lower(e);
                        return UniffiCallbackResponseCode.ERROR;
                    }
                    
                    catch (Exception e) {
                        // Catch unexpected errors and serialize them into a buffer.
                        try {
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, just give up
                        }
                        return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                }
                // Close takes no arguments, yet a stream is still built over argsData and passed
                // along without being read.
                case 3: {
                    try {
                        // Call the callback.
                        outBuf = InvokeClose(cb, RustBuffer.MemoryStream(argsData, argsLength));
                        return UniffiCallbackResponseCode.SUCCESS;
                    }   catch (ClientException e) {
                        // Catch errors and serialize them into a buffer.
                        outBuf = FfiConverterTypeClientException.INSTANCE.Lower(e);
                        return UniffiCallbackResponseCode.ERROR;
                    }
                    
                    catch (Exception e) {
                        // Catch unexpected errors and serialize them into a buffer.
                        try {
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, just give up
                        }
                        return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                }

                default: {
                    // This should never happen, because an out of bounds method index won't
                    // ever be used.
                    return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                }
            }
        }

        
    /// <summary>
    /// Reads a string, a string-to-string dictionary and a byte array, in that order, then calls
    /// Post. Post's result, an optional SendError, is encoded into the reply. An absent error and a
    /// present one therefore both come back as SUCCESS; only a thrown ClientException produces
    /// ERROR.
    /// </summary>
    private static RustBuffer InvokePost(UniFfiHttpClient @callback, BigEndianStream stream) {
        var result = @callback.Post(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterDictionaryStringString.INSTANCE.Read(stream),
                FfiConverterByteArray.INSTANCE.Read(stream)
                );
        return FfiConverterOptionalTypeSendError.INSTANCE.LowerIntoRustBuffer(result);
    }
    
        
    /// <summary>
    /// Reads a string and then an unsigned 64-bit integer and calls Configure. Its 32-bit integer
    /// result is encoded as the reply.
    /// </summary>
    private static RustBuffer InvokeConfigure(UniFfiHttpClient @callback, BigEndianStream stream) {
        var result = @callback.Configure(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream)
                );
        return FfiConverterInt32.INSTANCE.LowerIntoRustBuffer(result);
    }
    
        
    private static RustBuffer InvokeClose(UniFfiHttpClient @callback, BigEndianStream stream) {
        @callback.Close();
        return new RustBuffer();
    }
    
        
    }
}
