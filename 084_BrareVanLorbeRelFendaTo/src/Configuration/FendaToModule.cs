/*
 * Autofac module that wires the analytics client, the worker's error listener and DNS resolver,
 * the debugger tracking pieces, the service worker and the analytics settings provider together in
 * one Singletons() chain.
 */
using Autofac;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.FendaTo.AlriTra;
using BrareVan.LorbeRel.FendaTo.Analytics;
using BrareVan.LorbeRel.FendaTo.FendaToWorker;
using LorbeRel.Shared.Extensions.Autofac;
using moose.worker;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;

namespace BrareVan.LorbeRel.FendaTo.Configuration;

public sealed class FendaToModule : Module
{
    /// <summary>
    /// FendaToWorkerErrorListener is paired with SendErrorListener and FendaToWorkerDnsResolver
    /// with IDnsResolver, the two library types that FendaToServiceWorker's constructor asks for.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
        => builder.Singletons()
            .Add<AnalyticsClient>(asImplementedInterfaces: true)
            .Add<FendaToWorkerErrorListener, SendErrorListener>()
            .Add<DebuggerInit>()
            .Add<FendaToDebuggerTracker, IFendaToDebuggerTracker>()
            .Add<DebuggerEvents, IDeveloperAnalytics>()
            .Add<FendaToWorkerDnsResolver, IDnsResolver>()
            .Add<FendaToServiceWorker>(asImplementedInterfaces: true)
            .Add<AnalyticsServiceSettingsProvider, IAnalyticsServiceSettingsProvider>();
}
