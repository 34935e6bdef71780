using Caliburn.Micro;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Lists;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main;

public interface IThreatProtectionContainer
{
    Task OnMainZoneTabIconClick(CancellationToken ct);
    Task OnInitialize(CancellationToken ct);
    Task OnActivate(CancellationToken ct);
    Task OnDeactivate(CancellationToken ct);
    Task OnAfterNavigation(NavigationArgs args, CancellationToken ct) => Task.CompletedTask;
}
