/*
 * Keeps the single deep-scan threat category in step with settings and the UI language, and
 * switches deep scan on or off. After startup, OnAfterInit copies the enabled flag from
 * ThreatProtectionSettingsDto and sets a translated title and description. A language-change
 * callback registered in the constructor refreshes those texts until Dispose removes it.
 * ToggleDeepScan pushes the new state to the file protection client, records analytics and then
 * publishes events for other listeners.
 */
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

internal class FileProtectionCategoriesManager : IFileProtectionCategoriesManager, IAfterInit, IAppEvent, IDisposable
{
    private readonly IFileProtectionClient _fileProtectionClient;
    private readonly IAppSettings _appSettingsManager;
    private readonly ITranslationProvider _translationProvider;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IThreatProtectionAnalyticsSettingsManager _threatProtectionAnalyticsSettingsManager;
    private readonly IEventFacade _eventFacade;

    private const int FilesDeepScanCategory = -2;

    /// <summary>
    /// The category starts disabled and without a title or description; OnAfterInit fills these
    /// from settings and translations, so anything read before then shows the defaults.
    /// </summary>
    private ThreatCategory _deepScanCategory = new ThreatCategory
    {
        Id = FilesDeepScanCategory,
        Enabled = false,
        CanBeEnabled = true,
        Category = BlockableCategory.OnlineMalwareFilesScanEnabled,
        CategoryArea = BlockableCategoryArea.File,
    };

    public FileProtectionCategoriesManager(
        IFileProtectionClient fileProtectionClient,
        IAppSettings appSettingsManager,
        ITranslationProvider translationProvider,
        IThreatProtectionAnalytics analytics,
        IThreatProtectionAnalyticsSettingsManager threatProtectionAnalyticsSettingsManager,
        IEventFacade eventFacade)
    {
        _fileProtectionClient = fileProtectionClient;
        _appSettingsManager = appSettingsManager;
        _translationProvider = translationProvider;
        _analytics = analytics;
        _threatProtectionAnalyticsSettingsManager = threatProtectionAnalyticsSettingsManager;
        _eventFacade = eventFacade;

        _translationProvider.ExecuteOnLanguageChanged(UpdateTranslatedText);
    }

    public Task OnAfterInit()
    {
        // The null-forgiving operator means the settings DTO must be available before this runs; a
        // null DTO throws here.
        _deepScanCategory.Enabled = _appSettingsManager.Get<ThreatProtectionSettingsDto>()!.FilesDeepScanEnabled;
        _deepScanCategory.Title = BlockableCategory.OnlineMalwareFilesScanEnabled.Translate(TranslationKeys.InfoCategoryTitle);
        _deepScanCategory.Description = BlockableCategory.OnlineMalwareFilesScanEnabled.Translate(TranslationKeys.InfoCategoryDescription);
        return Task.CompletedTask;
    }

    public async Task ToggleDeepScan(bool enable)
    {
        // The client call comes first, so if it throws, no analytics are recorded and no event is
        // published.
        await _fileProtectionClient.SetDeepScanStatus(enable);
        _analytics.DeepScanEnabled(enable);
        await _threatProtectionAnalyticsSettingsManager.SetAnalyticsBlockableCategory(BlockableCategory.OnlineMalwareFilesScanEnabled, enable);

        // ThreatProtectionDeepScanEnabled is sent only when enabling, while
        // FileProtectionSettingsChanged follows in both directions.
        if (enable)
        {
            await _eventFacade.PublishAsync(new ThreatProtectionDeepScanEnabled());
        }

        await _eventFacade.PublishAsync(new FileProtectionSettingsChanged());
    }

    /// <summary>
    /// Uses the category stored on the object, which gives the same translation keys as
    /// OnAfterInit.
    /// </summary>
    public void UpdateTranslatedText(object sender, EventArgs e)
    {
        _deepScanCategory.Title = _deepScanCategory.Category.Translate(TranslationKeys.InfoCategoryTitle);
        _deepScanCategory.Description = _deepScanCategory.Category.Translate(TranslationKeys.InfoCategoryDescription);
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(UpdateTranslatedText);
    }
}
