/*
 * Turns feature-config JSON held as UTF-8 bytes into the FeatureConfigs model: it optionally
 * validates the main structure against a parsed document, deserializes the bytes into DTOs, then
 * maps each config and setting. Comma-separated OS, architecture and channel strings become enum
 * arrays with unknown names dropped, and app-version strings with an optional <, <=, > or >=
 * prefix become VersionComparator values.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Helpers;
using FeatureConfig.Core.Model;
using FeatureConfig.Core.Model.Dto;
using FeatureConfig.Helpers;
using FeatureConfig.Validators;

namespace FeatureConfig;

internal static class FeatureConfigReader
{
    public static FeatureConfigs Read(
        U8String featureConfigJson,
        bool validateJsonStructure,
        JsonDocument? parsedDocument = null)
    {
        // Only reorders arguments for the overload below.
        return Read(parsedDocument, validateJsonStructure, featureConfigJson);
    }

    public static FeatureConfigs Read(
        JsonDocument? parsedDocument,
        bool validateJsonStructure,
        U8String utf8Bytes)
    {
        // Parses only when the caller supplied no document; the document is used for validation,
        // while deserialization reads the raw bytes.
        parsedDocument ??= utf8Bytes.ToParsedDocument();

        if (validateJsonStructure)
        {
            FeatureConfigValidator.ValidateJsonMainParts(utf8Bytes, parsedDocument);
        }

        return GetConfig(utf8Bytes.DeserializeFeatureConfig());
    }

    internal static FeatureConfigs GetConfig(FeatureConfigDto featureConfigDto)
    {
        return new FeatureConfigs
        {
            Version = featureConfigDto.Version,
            Configs = MapConfigs(featureConfigDto.Configs).ToArray()
        };
    }

    internal static Config[] MapConfigs(ConfigDto[] configsDto)
    {
        return configsDto.SelectAs(configDto => new Config
        {
            Feature = configDto.Feature,
            Type = configDto.Type,
            Settings = MapSettings(configDto.Settings)
        });
    }

    internal static Setting[] MapSettings(SettingDto[] settingsDto)
    {
        return settingsDto.SelectAs(settingDto => new Setting
        {
            Value = settingDto.Value,
            Weight = settingDto.Weight,
            Os = Map<PlatformVersion>(settingDto.Os).Where(l => l != 0).ToArray(),
            Architecture = Map<ArchitectureType>(settingDto.Architecture)
                .Where(l => l != 0)
                .ToArray(),
            Channel = Map<ChannelType>(settingDto.Channel).Where(l => l != 0).ToArray(),
            AppVersion = MapAppVersion(settingDto.AppVersion),
            Additional = settingDto.Additional
        });
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static IEnumerable<T> Map<T>(string? itemDto)
    {
        // Null or empty input gives no items.
        if (string.IsNullOrEmpty(itemDto))
        {
            yield break;
        }

        // Splits on commas and trims, so "A, B" gives two lookups; names with no matching enum
        // description are skipped.
        foreach (var item in itemDto.Split(',').SelectAs(l => l.Trim()))
        {
            var platformVersion = item.GetEnumValueByDescription<T>();
            if (platformVersion is not null)
            {
                yield return platformVersion;
            }
        }
    }

    internal static VersionComparator MapAppVersion(string? appVersionDto)
    {
        if (string.IsNullOrEmpty(appVersionDto))
        {
            // An empty string means the setting imposes no app-version check.
            return VersionComparator.NotRequired();
        }

        // Example: "<=1.2.3" gives LessThanOrEqual and start index 2, so "1.2.3" is parsed;
        // "1.2.3" gives Equal and index 0.
        var (comparator, startIndex) = GetVersionComparator(appVersionDto);
        try
        {
            var version = VersionHelper.ToVersion(appVersionDto[startIndex..]);
            return new VersionComparator(comparator, version);
        }
        catch
        {
            // Any parse failure is rethrown with the whole input text; the original exception is
            // not attached.
            throw new FeatureConfigException("App version not recognized: " + appVersionDto);
        }
    }

    /// <summary>
    /// Reads only the first one or two characters; anything not starting with '&lt;' or '&gt;' is
    /// Equal with nothing to skip.
    /// </summary>
    private static (Comparator, int) GetVersionComparator(ReadOnlySpan<char> appVersionDto)
    {
        return appVersionDto[0] switch
        {
            '<' => appVersionDto[1] == '=' ? (Comparator.LessThanOrEqual, 2) : (Comparator.LessThan, 1),
            '>' => appVersionDto[1] == '=' ? (Comparator.GreaterThanOrEqual, 2) : (Comparator.GreaterThan, 1),
            _ => (Comparator.Equal, 0)
        };
    }
}
