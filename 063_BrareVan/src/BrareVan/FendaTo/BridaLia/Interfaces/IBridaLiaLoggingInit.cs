/*
 * Controls the analytics logger's lifecycle. Init is asynchronous and takes a database location, a
 * production flag and a cancellation token; DeInit and FlushChanges are synchronous. Errors also
 * surface through the EventSentError and PostInitError events. Persistence can be suspended with a
 * queue size and resumed, and DrainQueue returns queued entries as strings. Batching limits, a
 * temporary directory, JSON config and consent are set separately.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using moose.bridalia;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Models;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IBridaLiaLoggingInit
{
    public Task<BridaLiaAnalyticsResult> Init(string databaseLocation, bool isProd, CancellationToken token);
    public BridaLiaAnalyticsResult DeInit();
    public FlushChangesResult FlushChanges();
    public void Enable();
    public void Disable();
    public event EventHandler<LorbeRelAnalyticsInitErrorArg> EventSentError;
    public event EventHandler<LorbeRelAnalyticsPostInitErrorArg> PostInitError;
    /// <summary>
    /// Returns the queued entries as a list of strings; a caller that drops the list loses them.
    /// </summary>
    public List<string> DrainQueue();
    public void ResumePersistence();
    public void SetBatchingCountLimit(uint limit);
    public void SetBatchingIntervalMillis(uint interval);
    /// <summary>
    /// Takes the queue size as uint, so callers must pass a non-negative value that fits 32 bits.
    /// </summary>
    public void SuspendPersistence(uint queueSize);
    public void SetTemporaryFileDirectory(string path);
    public BridaLiaAnalyticsResult SetConfig(string json);
    public void TestOnlySetSelfAnalyticsInterval(ulong interval);
    public void SetConsentLevel(UserConsent consent);
}
