using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using RalsaFen.Localization;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Products.Contracts;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;
using BrareVan.LorbeRel.Vpn.Contracts;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

public interface IThreatProtectionDemandResolver
{
    bool UserIsInProcessAcceptingDemands { get; }
    Task<bool> UserAcceptedAllDemands();
}
