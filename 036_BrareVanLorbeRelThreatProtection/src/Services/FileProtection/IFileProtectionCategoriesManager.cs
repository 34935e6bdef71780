using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Startup;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.FileProtection;

public interface IFileProtectionCategoriesManager
{
    Task OnAfterInit();
    Task ToggleDeepScan(bool enable);
    void UpdateTranslatedText(object sender, EventArgs e);
    void Dispose();
}
