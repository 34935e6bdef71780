/*
 * Puts the DebuggerInit tracker behind IFendaToDebuggerTracker so that AnalyticsClient works with
 * it through an interface. The class holds one DebuggerInit and forwards every call and result to
 * it unchanged, with no state or checks of its own. Init's token is passed straight through, so
 * cancellation behaves however DebuggerInit handles it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.AlriTra;
using BrareVan.FendaTo.AlriTra.Models;

namespace BrareVan.LorbeRel.FendaTo.Analytics;

internal interface IFendaToDebuggerTracker
{
    event EventHandler<DebuggerAnalyticsInitErrorArg> EventSentError;

    event EventHandler<DebuggerAnalyticsPostInitErrorArg> PostInitError;

    Task<BridaLiaAnalyticsResult> Init(string databasePath, bool isProd, CancellationToken token);

    FlushChangesResult FlushChanges();

    BridaLiaAnalyticsResult DeInit();
}

internal sealed class FendaToDebuggerTracker : IFendaToDebuggerTracker
{
    private readonly DebuggerInit _debuggerInit;

    public FendaToDebuggerTracker(DebuggerInit debuggerInit)
    {
        _debuggerInit = debuggerInit;
    }

    /// <summary>
    /// Add and remove both go to the inner object, so removing a handler through this wrapper
    /// detaches the same delegate that adding attached.
    /// </summary>
    public event EventHandler<DebuggerAnalyticsInitErrorArg> EventSentError
    {
        add { _debuggerInit.EventSentError += value; }
        remove { _debuggerInit.EventSentError -= value; }
    }

    public event EventHandler<DebuggerAnalyticsPostInitErrorArg> PostInitError
    {
        add { _debuggerInit.PostInitError += value; }
        remove { _debuggerInit.PostInitError -= value; }
    }

    public Task<BridaLiaAnalyticsResult> Init(
        string databasePath,
        bool isProd,
        CancellationToken token)
    {
        return _debuggerInit.Init(databasePath, isProd, token);
    }

    public FlushChangesResult FlushChanges()
    {
        return _debuggerInit.FlushChanges();
    }

    public BridaLiaAnalyticsResult DeInit()
    {
        return _debuggerInit.DeInit();
    }
}
