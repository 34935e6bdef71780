using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AntiMalware;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.SystemProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionStateSynchronizer
{
    Task Synchronize(bool isLoggedIn, bool periodicCall);
    Task SynchronizeFeatures(bool isLoggedIn, bool periodicCall);
    void Dispose();
}
