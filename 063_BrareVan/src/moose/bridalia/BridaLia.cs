/*
 * Declares the interop shapes and the C# converters that carry values across a native
 * foreign-function boundary. The partial _UniFFILib class holds cdecl delegate types for callback
 * methods, future completion and continuation, plus sequential-layout structs whose field order
 * must match the native side exactly. FfiConverterString moves strings as UTF-8 in two ways:
 * top-level, with the byte count carried by the buffer's len, or nested in a stream behind a
 * 4-byte length prefix. The three records are serialized one field after another through shared
 * static converter instances, so each converter's Read, Write and AllocationSize must walk the
 * fields in the same order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace moose.bridalia;


static partial class _UniFFILib {
  /// <summary>
  /// Shape of the native-callable error method: it receives the handle identifying the registered
  /// listener, the error and message as RustBuffers, two plain numbers, a raw pointer for the
  /// return slot and a status struct passed by reference for the callee to fill in.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate void UniffiCallbackInterfaceErrorListenerMethod0(
      UInt64 uniffiHandle,
      RustBuffer error,
      uint level,
      int code,
      RustBuffer msg,
      IntPtr uniffiOutReturn,
      ref UniffiRustCallStatus _uniffi_out_err
  );
  
  /// <summary>
  /// Shape of the function pointer kept in each vtable's uniffiFree slot; it gets only the handle,
  /// nothing else about the object.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate void UniffiCallbackInterfaceFree(
      UInt64 handle
  );
  
  /// <summary>
  /// Sequential layout keeps onError before uniffiFree; native code reads these slots by position,
  /// so swapping or inserting fields would make it call the wrong function.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct UniffiVTableCallbackInterfaceErrorListener {
      /// <summary>
      /// Raw function pointer whose target must match UniffiCallbackInterfaceErrorListenerMethod0.
      /// </summary>
      public IntPtr onError;
      public IntPtr uniffiFree;
  }
  
  /// <summary>
  /// Same calling pattern as the error method: handle first, then the init result, error code and
  /// message, then the return slot and a by-reference status.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  public delegate void UniffiCallbackInterfaceInitCallbackMethod0(
      UInt64 uniffiHandle,
      RustBuffer initResult,
      int errCode,
      RustBuffer errMsg,
      IntPtr uniffiOutReturn,
      ref UniffiRustCallStatus _uniffi_out_err
  );
  
  /// <summary>
  /// Slot order postInit then uniffiFree must mirror the native vtable, as with the error listener
  /// vtable.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct UniffiVTableCallbackInterfaceInitCallback {
      public IntPtr postInit;
      public IntPtr uniffiFree;
  }
  
  /// <summary>
  /// Pairs a handle with a raw pointer to a free function, so native code holds both the identity
  /// of the foreign future and the way to release it.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct UniffiForeignFuture {
      public UInt64 handle;
      public IntPtr free;
  }
    /// <summary>
    /// One completion delegate per result type, because each result struct has a different fixed
    /// layout; each passes back the callbackData it was given plus a result struct.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF32(UInt64 callbackData, UniffiForeignFutureStructF32 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF64(UInt64 callbackData, UniffiForeignFutureStructF64 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI16(UInt64 callbackData, UniffiForeignFutureStructI16 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI32(UInt64 callbackData, UniffiForeignFutureStructI32 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI64(UInt64 callbackData, UniffiForeignFutureStructI64 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI8(UInt64 callbackData, UniffiForeignFutureStructI8 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompletePointer(UInt64 callbackData, UniffiForeignFutureStructPointer result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteRustBuffer(UInt64 callbackData, UniffiForeignFutureStructRustBuffer result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU16(UInt64 callbackData, UniffiForeignFutureStructU16 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU32(UInt64 callbackData, UniffiForeignFutureStructU32 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU64(UInt64 callbackData, UniffiForeignFutureStructU64 result);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU8(UInt64 callbackData, UniffiForeignFutureStructU8 result);
    
    /// <summary>
    /// The void variant still carries a struct, so the call status reaches the native side even
    /// when there is no value.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteVoid(UInt64 callbackData, UniffiForeignFutureStructVoid result);
    
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureFree(UInt64 handle);
    
    /// <summary>
    /// Every result struct puts returnValue first and callStatus second; the sequential layout
    /// fixes that order in memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructF32 {
        public float returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructF64 {
        public double returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI16 {
        public Int16 returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI32 {
        public Int32 returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI64 {
        public Int64 returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI8 {
        public SByte returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructPointer {
        public IntPtr returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructRustBuffer {
        public RustBuffer returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU16 {
        public UInt16 returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU32 {
        public UInt32 returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU64 {
        public UInt64 returnValue;
        public UniffiRustCallStatus callStatus;
    }
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU8 {
        public byte returnValue;
        public UniffiRustCallStatus callStatus;
    }
    /// <summary>
    /// Holds only the status, matching the void completion delegate.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructVoid {
        public UniffiRustCallStatus callStatus;
    }
    
    /// <summary>
    /// Continuation shape: an opaque data word handed back unchanged plus a signed byte poll
    /// result.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiRustFutureContinuationCallback(UInt64 data, sbyte pollResult);
}

// Helper classes/extension methods that generally are used through the
// whole library.

class FfiConverterString : FfiConverter<string, RustBuffer> {
    // Note: we don't inherit from FfiConverterRustBuffer, because we use a
    // special encoding when lowering/lifting.  We can use `RustBuffer.len` to
    // store our length and avoid writing it out to the buffer.
    public override string Lift(RustBuffer value) {
        try {
            // No length prefix is read here: the whole payload is the string's bytes and the count
            // comes from len, e.g. "héllo" arrives as 6 bytes with len 6.
            byte[] utf8Bytes = value.AsStream().ReadBytes(Convert.ToInt32(value.len));
            return Encoding.UTF8.GetString(utf8Bytes);
        } finally {
            RustBuffer.Free(value);
        }
    }

    public override string Read(BigEndianStream stream) {
        // Nested form used inside records: a 4-byte big-endian length, then that many UTF-8 bytes.
        var length = stream.ReadInt();
        byte[] utf8Bytes = stream.ReadBytes(length);
        return Encoding.UTF8.GetString(utf8Bytes);
    }

    public override RustBuffer Lower(string value) {
        if (value == null) {
            // `null` is treated as the empty string.
            value = "";
        }
        byte[] utf8Bytes = Encoding.UTF8.GetBytes(value);
        // The buffer is sized to the exact byte count, so "abc" yields a 3-byte buffer with no
        // prefix, matching what Lift expects.
        RustBuffer buf = RustBuffer.Alloc(utf8Bytes.Length);
        buf.AsWriteableStream().WriteBytes(utf8Bytes);
        return buf;
    }

    /// <summary>
    /// Counts the prefix plus the encoded bytes, e.g. "héllo" needs 4 + 6 = 10 bytes; the total
    /// must equal what Write emits.
    /// </summary>
    public override int AllocationSize(string value)
    {
        int sizeForLength = 4;
        int sizeForString = Encoding.UTF8.GetByteCount(value);
        return sizeForLength + sizeForString;
    }

    /// <summary>
    /// Must stay byte-for-byte the inverse of Read: prefix first, then the bytes.
    /// </summary>
    public override void Write(string value, BigEndianStream stream) {
        byte[] utf8Bytes = Encoding.UTF8.GetBytes(value);
        stream.WriteInt(utf8Bytes.Length);
        stream.WriteBytes(utf8Bytes);
    }

    /// <summary>
    /// The converter keeps no state, so every caller shares this one instance.
    /// </summary>
    public static FfiConverterString INSTANCE = new FfiConverterString();
}
/// <summary>
/// Field order in the record is irrelevant on the wire; FfiConverterTypeApiRequestParams fixes the
/// encoded order.
/// </summary>
public record ApiRequestParams(
    string apiHostName, 
    int dnsResolutionTime, 
    string limits, 
    string offset, 
    string requestFields, 
    string requestFilters, 
    int responseCode, 
    string responseSummary, 
    string transferProtocol

) {}

class FfiConverterTypeApiRequestParams: FfiConverterRustBuffer<ApiRequestParams> {
    /// <summary>
    /// Decodes seven strings and two Int32 values in a fixed order. A mismatch with Write shifts
    /// every later field, for example reading a length prefix as dnsResolutionTime.
    /// </summary>
    public override ApiRequestParams Read(BigEndianStream stream) {
        return new ApiRequestParams(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterInt32.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterInt32.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Sums the per-field sizes so the buffer is allocated once, e.g. apiHostName "api" adds 4 + 3
    /// = 7 bytes before the Int32 field's share.
    /// </summary>
    public override int AllocationSize(ApiRequestParams value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.apiHostName) +
            FfiConverterInt32.INSTANCE.AllocationSize(value.dnsResolutionTime) +
            FfiConverterString.INSTANCE.AllocationSize(value.limits) +
            FfiConverterString.INSTANCE.AllocationSize(value.offset) +
            FfiConverterString.INSTANCE.AllocationSize(value.requestFields) +
            FfiConverterString.INSTANCE.AllocationSize(value.requestFilters) +
            FfiConverterInt32.INSTANCE.AllocationSize(value.responseCode) +
            FfiConverterString.INSTANCE.AllocationSize(value.responseSummary) +
            FfiConverterString.INSTANCE.AllocationSize(value.transferProtocol)
        );
    }

    /// <summary>
    /// Writes in the same order Read consumes and AllocationSize counts.
    /// </summary>
    public override void Write(ApiRequestParams value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.apiHostName, stream);
        FfiConverterInt32.INSTANCE.Write(value.dnsResolutionTime, stream);
        FfiConverterString.INSTANCE.Write(value.limits, stream);
        FfiConverterString.INSTANCE.Write(value.offset, stream);
        FfiConverterString.INSTANCE.Write(value.requestFields, stream);
        FfiConverterString.INSTANCE.Write(value.requestFilters, stream);
        FfiConverterInt32.INSTANCE.Write(value.responseCode, stream);
        FfiConverterString.INSTANCE.Write(value.responseSummary, stream);
        FfiConverterString.INSTANCE.Write(value.transferProtocol, stream);
    }

    public static FfiConverterTypeApiRequestParams INSTANCE = new FfiConverterTypeApiRequestParams();
}



/// <summary>
/// The trigger is nullable, so it goes through the optional converter rather than the plain one.
/// </summary>
public record ConnectionOnPauseParams(
    string connectionFunnel, 
    BridaliaVpnConnectionTrigger? vpnConnectionTrigger

) {}

class FfiConverterTypeConnectionOnPauseParams: FfiConverterRustBuffer<ConnectionOnPauseParams> {
    /// <summary>
    /// Reads the funnel string first, then the optional trigger, whose encoding belongs to
    /// FfiConverterOptionalTypeBridaliaVpnConnectionTrigger.
    /// </summary>
    public override ConnectionOnPauseParams Read(BigEndianStream stream) {
        return new ConnectionOnPauseParams(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterOptionalTypeBridaliaVpnConnectionTrigger.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The string's share is 4 plus its UTF-8 byte count; the optional field's share is left to its
    /// own converter.
    /// </summary>
    public override int AllocationSize(ConnectionOnPauseParams value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.connectionFunnel) +
            FfiConverterOptionalTypeBridaliaVpnConnectionTrigger.INSTANCE.AllocationSize(value.vpnConnectionTrigger)
        );
    }

    /// <summary>
    /// Same order as Read: funnel string, then optional trigger.
    /// </summary>
    public override void Write(ConnectionOnPauseParams value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.connectionFunnel, stream);
        FfiConverterOptionalTypeBridaliaVpnConnectionTrigger.INSTANCE.Write(value.vpnConnectionTrigger, stream);
    }

    public static FfiConverterTypeConnectionOnPauseParams INSTANCE = new FfiConverterTypeConnectionOnPauseParams();
}



/// <summary>
/// Same two fields and encoding as ConnectionOnPauseParams, kept as a distinct type so the two
/// cannot be mixed up in C#.
/// </summary>
public record ConnectionParams(
    string connectionFunnel, 
    BridaliaVpnConnectionTrigger? vpnConnectionTrigger

) {}

class FfiConverterTypeConnectionParams: FfiConverterRustBuffer<ConnectionParams> {
    /// <summary>
    /// Both converters produce identical bytes for equal fields, so the native side tells the
    /// records apart only by which call receives them.
    /// </summary>
    public override ConnectionParams Read(BigEndianStream stream) {
        return new ConnectionParams(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterOptionalTypeBridaliaVpnConnectionTrigger.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(ConnectionParams value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.connectionFunnel) +
            FfiConverterOptionalTypeBridaliaVpnConnectionTrigger.INSTANCE.AllocationSize(value.vpnConnectionTrigger)
        );
    }

    /// <summary>
    /// The write order has to match Read above and AllocationSize.
    /// </summary>
    public override void Write(ConnectionParams value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.connectionFunnel, stream);
        FfiConverterOptionalTypeBridaliaVpnConnectionTrigger.INSTANCE.Write(value.vpnConnectionTrigger, stream);
    }

    public static FfiConverterTypeConnectionParams INSTANCE = new FfiConverterTypeConnectionParams();
}



#pragma warning restore 8625
