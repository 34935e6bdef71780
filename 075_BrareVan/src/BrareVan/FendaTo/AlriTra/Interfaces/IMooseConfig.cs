using System.Collections.Generic;
using BrareVan.FendaTo.Core.Enums;

namespace BrareVan.FendaTo.AlriTra.Interfaces;

/// <summary>
/// A thin pass-through to the native tracker's settings, context and queue controls.
/// </summary>
public interface IMooseConfig
{
    /// <summary>
    /// Disables/enables debuggerappCommandsQueue's ability to queue commands.
    /// This must be called before <see cref="EnableCommandsQueuing"/> or result in no effect.
    /// </summary>
    /// <returns>Returns the result of the disabling.</returns>
    BridaLiaAnalyticsResult DisableCommandsQueuing();

    /// <summary>
    /// Gets the commands queue.
    /// </summary>
    /// <returns>Returns commands queue.</returns>
    List<string> DrainQueue();

    /// <summary>
    /// Enables debuggerappCommandsQueue's ability to queue commands.
    /// This must be called after <see cref="DisableCommandsQueuing"/> or result in no effect.
    /// </summary>
    void EnableCommandsQueuing();

    /// <summary>
    /// Fetches the value of the requested path if it is a boolean.
    /// </summary>
    /// <param name="path">Path that should point to a boolean.</param>
    /// <returns>Returns the value stored there.</returns>
    bool FetchContextBoolean(string path);

    /// <summary>
    /// Fetches the value of the requested path if it is an enum.
    /// </summary>
    /// <param name="path">Path that should point to the enum.</param>
    /// <param name="enumName">Enum name to follow dot-notation in that structure.</param>
    /// <returns>Returns the value stored there.</returns>
    string FetchContextEnum(string path, string enumName);

    /// <summary>
    /// Fetches the value of the requested path if it is a floating point number.
    /// </summary>
    /// <param name="path">Path that should point to a floating point number.</param>
    /// <returns>Returns the value stored there.</returns>
    float FetchContextFloat(string path);

    /// <summary>
    /// Fetches the value of the requested path if it is an integer.
    /// </summary>
    /// <param name="path">Path that should point to an integer.</param>
    /// <returns>Returns the value stored there.</returns>
    int FetchContextInteger(string path);

    /// <summary>
    /// Fetches the value of the requested path if it is a long.
    /// </summary>
    /// <param name="path">Path that should point to a long.</param>
    /// <returns>Returns the value stored there.</returns>
    long FetchContextLong(string path);

    /// <summary>
    /// Fetches the value of the requested path if it is a string.
    /// </summary>
    /// <param name="path">Path that should point to a string.</param>
    /// <returns>Returns the value stored there.</returns>
    string FetchContextString(string path);

    /// <summary>
    /// Gets the developer set context key.
    /// </summary>
    /// <returns>Returns the developer context key.</returns>
    string GetDeveloperContextKey();

    /// <summary>
    /// Resumes database saving.
    /// Persistence must be suspended first by <see cref="SuspendPersistence"/>
    /// and will start returning error when queue becomes full
    /// and persistence needs to be resumed back.
    /// </summary>
    /// <returns>Returns the result of the resumption.</returns>
    BridaLiaAnalyticsResult ResumePersistence();

    /// <summary>
    /// Sets the maximum length of batches being sent.
    /// Batches that are full will be sent ASAP instead of waiting for batching to finish.
    /// </summary>
    /// <param name="limit">Value of the batch size limit.</param>
    /// <returns>Returns the result of the limit setting.</returns>
    BridaLiaAnalyticsResult SetBatchingCountLimit(uint limit);

    /// <summary>
    /// Sets how much time should pass until a batched event should be pushed to the database.
    /// </summary>
    /// <param name="interval">Milliseconds of the interval.</param>
    /// <returns>Returns the result of the interval setting.</returns>
    BridaLiaAnalyticsResult SetBatchingIntervalMillis(uint interval);

    /// <summary>
    /// Sets the developer event context.
    /// </summary>
    /// <param name="path">path where value should be stored.</param>
    /// <param name="value">the boolean value to set.</param>
    void SetDeveloperEventContextBool(string path, bool value);

    /// <summary>
    /// Sets the developer event context with integer.
    /// </summary>
    /// <param name="path">path where value should be stored.</param>
    /// <param name="value">The integer value.</param>
    void SetDeveloperEventContextInt(string path, int value);

    /// <summary>
    /// Sets the developer event context with long value.
    /// </summary>
    /// <param name="path">path where value should be stored.</param>
    /// <param name="value">The long value.</param>
    void SetDeveloperEventContextLong(string path, long value);

    /// <summary>
    /// Sets the developer event context with string value.
    /// </summary>
    /// <param name="path">path where value should be stored.</param>
    /// <param name="value">The string value.</param>
    void SetDeveloperEventContextString(string path, string value);

    /// <summary>
    /// Sets the developer event context with float value.
    /// </summary>
    /// <param name="path">path where value should be stored.</param>
    /// <param name="value">The fendato event.</param>
    void SetDeveloperEventContextFloat(string path, float value);

    /// <summary>
    /// Sets the temporary file directory for files to be saved to until they are sent to server.
    /// If an event is recorded that uses a file before this is set, moose will panic.
    /// </summary>
    /// <param name="path">Folder path.</param>
    void SetTemporaryFileDirectory(string path);

    /// <summary>
    /// Suspends database saving.
    /// Helps to deal with context updates while event queue is full
    /// and configuration does not allow to drop events.
    /// </summary>
    /// <param name="queueSize">Event queue size that asks when persistence can be suspended.</param>
    /// <returns>Returns the result of the suspension.</returns>
    BridaLiaAnalyticsResult SuspendPersistence(uint queueSize);

    /// <summary>
    /// Sets the interval, that defines how often will self analytics be sent in milliseconds.
    /// If set to 0 periodic self analytics will be disabled.
    /// </summary>
    /// <param name="interval">Milliseconds of periodic self analytics interval.</param>
    void TestOnlySetSelfAnalyticsInterval(ulong interval);

    /// <summary>
    /// Overrides moose's default config to use the custom defined.
    /// </summary>
    /// <param name="config">JSON object representation as string.</param>
    /// <returns>Returns the result of the config setting.</returns>
    BridaLiaAnalyticsResult SetConfig(string config);
}
