/*
 * Builds a single locale topic from the configured two-letter culture code; for example, "en"
 * becomes "locale_en".
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

#nullable enable
public class LanguageTagProvider : INotificationSubscriptionTopicProvider
{
    internal const string LocaleTagPrefix = "locale_";
    private readonly IOptionsMonitor<AppSettings> _options;
    private readonly ILogger<LanguageTagProvider> _logger;

    public LanguageTagProvider(
        IOptionsMonitor<AppSettings> options,
        ILogger<LanguageTagProvider> logger)
    {
        _options = options;
        _logger = logger;
    }

    public Task<string[]> GetTopics()
    {
        // Starts empty, so a failure to read the culture returns no topics instead of throwing.
        string[] localeProviders = [];

        try
        {
            localeProviders =
            [
                $"{LocaleTagPrefix}{_options.CurrentValue.LocalizationCultureTwoLetterIso}"
            ];
        }
        catch (System.Exception)
        {
            // The caught exception is not passed to the logger, so only this message is recorded.
            _logger.LogError("Failed to get the localization culture.");
        }

        return Task.FromResult(localeProviders);
    }
}
