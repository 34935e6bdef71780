using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Modals;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Commands;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Handlers;

public interface IWebProtectionManageThreatHandler
{
    bool CanHandle(UnifiedThreatCategory category);
    Task Show(ThreatInfo threat);
}
