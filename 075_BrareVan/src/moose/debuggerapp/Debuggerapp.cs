/*
 * Exposes a flat set of static functions, each of which forwards one call to a native library.
 * Every method follows the same steps: it converts its C# arguments with the matching FfiConverter
 * Lower method and passes them, with a UniffiRustCallStatus by reference, to a _UniFFILib entry
 * point inside _UniffiHelpers.RustCall. It then turns the native return value back into a C# value
 * with the matching converter's Lift method. The class keeps no state of its own, so any state,
 * and any required order of calls such as init before sending, lives on the native side.
 */
namespace moose.debuggerapp;

using System.Collections.Generic;


/// <summary>
/// Each public method maps to exactly one _UniFFILib function whose name is the method name in
/// snake case, so adding a binding means pairing a Lower call for every argument with a Lift for
/// the result.
/// </summary>
public static class Debuggerapp
{
    /// <summary>
    /// Takes a JSON string, a list of context paths and an optional debug JSON, and returns a uint
    /// code; this matches the Func&lt;string, List&lt;string&gt;, string, uint&gt; shape that
    /// DebuggerEvents uses for its send delegates.
    /// </summary>
    public static uint DebuggerappSendDebuggerExceptionHandlingCatchException(string arbitraryJsonValue, List<string> developerContextPaths, string? debugJson = "")
    {
        // Arguments are lowered in declaration order and must match the native parameter order.
        // debugJson goes through FfiConverterOptionalString, so null and an empty string are
        // lowered as different values; the default here is the empty string.
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_debuggerapp_send_debugger_exceptionhandling_catchexception(
        FfiConverterString.INSTANCE.Lower(arbitraryJsonValue), 
        FfiConverterSequenceString.INSTANCE.Lower(developerContextPaths), 
        FfiConverterOptionalString.INSTANCE.Lower(debugJson), 
        ref _status)
));
    }

    /// <summary>
    /// Same argument handling and uint result as the exception-handling sender, but it calls the
    /// logging-log native function.
    /// </summary>
    public static uint DebuggerappSendDebuggerLoggingLog(string arbitraryJsonValue, List<string> developerContextPaths, string? debugJson = "")
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_debuggerapp_send_debugger_logging_log(
        FfiConverterString.INSTANCE.Lower(arbitraryJsonValue), 
        FfiConverterSequenceString.INSTANCE.Lower(developerContextPaths), 
        FfiConverterOptionalString.INSTANCE.Lower(debugJson), 
        ref _status)
));
    }

    /// <summary>
    /// Takes no arguments; only the native uint code is lifted and returned.
    /// </summary>
    public static uint MooseDebuggerappDeinit()
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_deinit(ref _status)
));
    }

    public static uint MooseDebuggerappDisable()
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_disable(ref _status)
));
    }

    /// <summary>
    /// The native result is lifted with FfiConverterSequenceString, so the caller receives a new C#
    /// List&lt;string&gt;.
    /// </summary>
    public static List<string> MooseDebuggerappDrainQueue()
    {
        return FfiConverterSequenceString.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_drain_queue(ref _status)
));
    }

    /// <summary>
    /// Uses a block-bodied lambda with no Lift, because the native function has no return value to
    /// convert.
    /// </summary>
    public static void MooseDebuggerappEnable()
    {
        _UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    {
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_enable(ref _status);
});
    }

    /// <summary>
    /// Each FetchContext method takes a path string and lifts the result with the converter for its
    /// C# return type: Boolean, String, Float, Int32 or Int64.
    /// </summary>
    public static bool MooseDebuggerappFetchContextBoolean(string path)
    {
        return FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_boolean(
        FfiConverterString.INSTANCE.Lower(path), 
        ref _status)
));
    }

    /// <summary>
    /// Unlike the other fetch methods, this one also lowers enumName and returns the result as a
    /// string rather than a typed enum.
    /// </summary>
    public static string MooseDebuggerappFetchContextEnum(string path, string enumName)
    {
        return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_enum(
        FfiConverterString.INSTANCE.Lower(path), 
        FfiConverterString.INSTANCE.Lower(enumName), 
        ref _status)
));
    }

    public static float MooseDebuggerappFetchContextFloat(string path)
    {
        return FfiConverterFloat.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_float(
        FfiConverterString.INSTANCE.Lower(path), 
        ref _status)
));
    }

    public static int MooseDebuggerappFetchContextInteger(string path)
    {
        return FfiConverterInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_integer(
        FfiConverterString.INSTANCE.Lower(path), 
        ref _status)
));
    }

    public static long MooseDebuggerappFetchContextLong(string path)
    {
        return FfiConverterInt64.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_long(
        FfiConverterString.INSTANCE.Lower(path), 
        ref _status)
));
    }

    public static string MooseDebuggerappFetchContextString(string path)
    {
        return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_string(
        FfiConverterString.INSTANCE.Lower(path), 
        ref _status)
));
    }

    /// <summary>
    /// No arguments; the uint code from the native side is returned unchanged.
    /// </summary>
    public static uint MooseDebuggerappFlushChanges()
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_flush_changes(ref _status)
));
    }

    /// <summary>
    /// No arguments; the native string result is lifted into a C# string.
    /// </summary>
    public static string MooseDebuggerappGetDeveloperContextKey()
    {
        return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_get_developer_context_key(ref _status)
));
    }

    /// <summary>
    /// Lowers the two callback objects with FfiConverterTypeInitCallback and
    /// FfiConverterTypeErrorListener, so the native side can call back into C# through them.
    /// </summary>
    public static uint MooseDebuggerappInit(string eventPath, bool prod, InitCallback init, ErrorListener error)
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_init(
        FfiConverterString.INSTANCE.Lower(eventPath), 
        FfiConverterBoolean.INSTANCE.Lower(prod), 
        FfiConverterTypeInitCallback.INSTANCE.Lower(init), 
        FfiConverterTypeErrorListener.INSTANCE.Lower(error), 
        ref _status)
));
    }

    /// <summary>
    /// No arguments; the native uint code is returned unchanged.
    /// </summary>
    public static uint MooseDebuggerappResumePersistence()
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_resume_persistence(ref _status)
));
    }

    /// <summary>
    /// The limit is lowered as UInt32 without any range check on the C# side, so zero or very large
    /// values reach the native function as they are.
    /// </summary>
    public static uint MooseDebuggerappSetBatchingCountLimit(uint limit)
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_batching_count_limit(
        FfiConverterUInt32.INSTANCE.Lower(limit), 
        ref _status)
));
    }

    /// <summary>
    /// The interval is a uint, so negative values cannot be expressed; any other check is left to
    /// the native function.
    /// </summary>
    public static uint MooseDebuggerappSetBatchingIntervalMillis(uint interval)
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_batching_interval_millis(
        FfiConverterUInt32.INSTANCE.Lower(interval), 
        ref _status)
));
    }

    /// <summary>
    /// The json string is lowered as it is and is not parsed or validated here; the uint result is
    /// the native function's code.
    /// </summary>
    public static uint MooseDebuggerappSetConfig(string json)
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_config(
        FfiConverterString.INSTANCE.Lower(json), 
        ref _status)
));
    }

    /// <summary>
    /// Each SetDeveloperEventContext method lowers a path plus a value of one type and returns
    /// nothing, so the caller gets no status code back.
    /// </summary>
    public static void MooseDebuggerappSetDeveloperEventContextBool(string path, bool value)
    {
        _UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    {
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_bool(
        FfiConverterString.INSTANCE.Lower(path), 
        FfiConverterBoolean.INSTANCE.Lower(value), 
        ref _status);
});
    }

    public static void MooseDebuggerappSetDeveloperEventContextFloat(string path, float value)
    {
        _UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    {
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_float(
        FfiConverterString.INSTANCE.Lower(path), 
        FfiConverterFloat.INSTANCE.Lower(value), 
        ref _status);
});
    }

    public static void MooseDebuggerappSetDeveloperEventContextInt(string path, int value)
    {
        _UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    {
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_int(
        FfiConverterString.INSTANCE.Lower(path), 
        FfiConverterInt32.INSTANCE.Lower(value), 
        ref _status);
});
    }

    public static void MooseDebuggerappSetDeveloperEventContextLong(string path, long value)
    {
        _UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    {
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_long(
        FfiConverterString.INSTANCE.Lower(path), 
        FfiConverterInt64.INSTANCE.Lower(value), 
        ref _status);
});
    }

    public static void MooseDebuggerappSetDeveloperEventContextString(string path, string value)
    {
        _UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    {
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_string(
        FfiConverterString.INSTANCE.Lower(path), 
        FfiConverterString.INSTANCE.Lower(value), 
        ref _status);
});
    }

    /// <summary>
    /// The directory path is passed through as a string and nothing is returned.
    /// </summary>
    public static void MooseDebuggerappSetTemporaryFileDirectory(string path)
    {
        _UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    {
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_temporary_file_directory(
        FfiConverterString.INSTANCE.Lower(path), 
        ref _status);
});
    }

    /// <summary>
    /// queueSize is lowered as UInt32, and the uint result is lifted and returned.
    /// </summary>
    public static uint MooseDebuggerappSuspendPersistence(uint queueSize)
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_suspend_persistence(
        FfiConverterUInt32.INSTANCE.Lower(queueSize), 
        ref _status)
));
    }

    /// <summary>
    /// The interval is lowered as a 64-bit ulong, while the result is still lifted as a 32-bit
    /// uint.
    /// </summary>
    public static uint MooseDebuggerappTestOnlySetSelfAnalyticsInterval(ulong interval)
    {
        return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(( ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_test_only_set_self_analytics_interval(
        FfiConverterUInt64.INSTANCE.Lower(interval), 
        ref _status)
));
    }
}
