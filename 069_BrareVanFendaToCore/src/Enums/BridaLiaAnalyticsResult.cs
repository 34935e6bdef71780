using System.ComponentModel;

namespace BrareVan.FendaTo.Core.Enums;

/// <summary>
/// Values mirror the native library's numeric return codes, so existing numbers must not be
/// changed, only added; ParseResult relies on them being defined here.
/// </summary>
public enum BridaLiaAnalyticsResult
{
    /// <summary>
    ///     Indicates that the operation was successful.
    /// </summary>
    [Description("Indicates that the operation was successful.")]
    Success = 0,

    /// <summary>
    ///     Fendato was not initiate
    /// </summary>
    [Description("Fendato was not initiate")]
    NotInitiated = 2,

    /// <summary>
    ///     Fendato was already initiated
    /// </summary>
    [Description("Fendato was already initiated")]
    AlreadyInitiated = 3,

    /// <summary>
    ///     Context retrieval error
    /// </summary>
    [Description("Context retrieval error")]
    ContextRetrievalError = 4,

    /// <summary>
    ///     SQLite connect error
    /// </summary>
    [Description("SQLite connect error")]
    SQLiteConnectError = 5,

    /// <summary>
    ///     Context not found
    /// </summary>
    [Description("Context not found")]
    ContextNotFound = 6,

    /// <summary>
    ///     Context set error
    /// </summary>
    [Description("Context set error")]
    ContextSetError = 7,

    /// <summary>
    ///     Send error (writing to SQLite)
    /// </summary>
    [Description("Send error (writing to SQLite)")]
    SqliteError = 8,

    /// <summary>
    ///     Input error. Can happen in case inputed 'exp_moose_ver' is in incorrect format
    /// </summary>
    [Description("Input error. Can happen in case inputed 'exp_moose_ver' is in incorrect format")]
    InputError = 11,

    /// <summary>
    ///     Command handler error
    /// </summary>
    [Description("Command handler error")]
    InternalError = 13,

    /// <summary>
    ///     Context history retrieval error
    /// </summary>
    [Description("Context history retrieval error")]
    ContextHistoryRetrievalError = 14,

    /// <summary>
    ///     Context history creation error
    /// </summary>
    [Description("ontext history creation error")]
    ContextHistoryCreationError = 15,

    /// <summary>
    /// Command queue error. The queue is full, so it is not possible to add more until some space is released.
    /// </summary> 
    [Description("Command queue error. The queue is full, so it is not possible to add more until some space is released.")]
    FullQueue = 16,

    ///<summary> 
    /// Command queue error. The queue is disabled, so it is not possible to add more until queuing is enabled.
    ///</summary>
    [Description("Command queue error. The queue is disabled, so it is not possible to add more until queuing is enabled.")]
    TrackerDisabled = 17,

    /// <summary>
    ///     Event body size is too big
    /// </summary>
    [Description("Event body size is too big")]
    EventBodyTooBig = 18,

    /// <summary>
    /// Event was not sent to fendato because it is disabled via feature config
    /// </summary>
    [Description("Initialization did not finish in time")]
    InitializationTimedOut = 100,

    [Description("Another initialization is already running")]
    InitializerAlreadyRunning = 101,

    [Description("The tracker's init callback reported an error")]
    TrackerInitCbError = 102,

    [Description("Debugger tracker SQLite error")]
    DebuggerSqLiteError = 103,

    [Description("Debugger tracker internal error")]
    DebuggerInternalError = 104,

    [Description("Event was not sent to fendato because it is disabled via feature config")]
    DisabledViaFeatureConfig = 99,

    /// <summary>
    ///     Init excepion
    /// </summary>
    [Description("Init excepion")]
    WrapperCaughtException = int.MaxValue - 1,

    /// <summary>
    ///     Unknown error
    /// </summary>
    [Description("Unknown error")]
    Unknown = int.MaxValue,
}
