/*
 * Checks a config's settings against fixed rules. Each public method throws FeatureConfigException
 * on the first problem it finds and otherwise returns normally. Value checks dispatch on the
 * config's declared type. Os, Architecture and Channel are comma-separated lists that are trimmed,
 * lower-cased, matched against allow-lists and checked for duplicates. A null optional field
 * passes, while an empty string is rejected, so an absent field and an empty one are told apart.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;

namespace FeatureConfig.Validators;

public class SettingValidator
{
    private readonly string[] _validArchitectures =
    [
        "x86",
        "x64",
        "arm64"
    ];

    private readonly string[] _supportedOs =
    [
        "win11",
        "win10",
        "win8.1",
        "win7",
        "macos10.10",
        "macos10.11",
        "macos10.12",
        "macos10.13",
        "macos10.14",
        "macos10.15",
        "macos11.0",
        "macos11.1",
        "macos11.2",
        "macos11.3",
        "macos11.4",
        "macos11.5",
        "macos11.6",
        "macos12.0"
    ];

    private readonly string[] _distributionChannels =
    [
        "default",
        "channel-beta",
        "channel-1",
        "channel-4",
        "channel-5",
        "channel-10",
        "channel-23",
        "channel-25",
        "channel-33",
        "channel-50"
    ];

    /// <summary>
    /// Type names match case-sensitively. An unknown type throws before the value is examined.
    /// </summary>
    public void ValueMatchesType(ConfigDto configDto, SettingDto settingDto)
    {
        switch (configDto.Type)
        {
            case "int":
                IsInt(settingDto.Value);
                break;
            case "bool":
                IsBool(settingDto.Value);
                break;
            case "string":
                IsString(settingDto.Value);
                break;
            case "complex":
                IsComplex(settingDto.Value);
                break;
            default:
                throw new FeatureConfigException($"Value type [{configDto.Type}] not supported");
        }
    }

    /// <summary>
    /// Example: weights 10, 20, 10 give duplicated [10], and the message lists 10 once.
    /// </summary>
    public void WeightsAreUnique(ConfigDto configDto)
    {
        var duplicated = configDto.Settings.Select(l => l.Weight)
            .ToArray()
            .GroupBy(l => l)
            .Where(l => l.Count() > 1)
            .Select(l => l.Key)
            .ToArray();

        if (duplicated.Length != 0)
        {
            throw new FeatureConfigException($"Feature weights are duplicated: [{string.Join(",", duplicated)}]");
        }
    }

    public void OsIsValid(SettingDto settingDto)
    {
        if (settingDto.Os is null)
            return;

        // Emptiness is checked before splitting. A value such as "win10," still splits into an
        // empty entry, which then fails the allow-list.
        if (settingDto.Os == string.Empty)
            throw new FeatureConfigException(
                $"Os field is empty. Add a value or remove field altogether");

        // Example: "Win10, macOS12.0" becomes win10 and macos12.0, both allowed. Because of
        // trimming, "win10, win10" counts as a duplicate.
        var osList = settingDto.Os.Split(',')
            .Select(l => l.Trim().ToLowerInvariant()).ToArray();

        // Except yields distinct items, so an unsupported value that appears twice is reported
        // once.
        var notSupported = osList.Except(_supportedOs).ToArray();
        if (notSupported.Any())
            throw new FeatureConfigException($"Not supported OS found: [{string.Join(",", notSupported)}]");

        var duplicates = osList
            .GroupBy(l => l)
            .Where(l => l.Count() > 1)
            .Select(l => l.Key)
            .ToArray();

        if (duplicates.Any())
            throw new FeatureConfigException($"Os duplication found: [{string.Join(",", duplicates)}]");
    }

    public void ArchitectureIsValid(SettingDto settingDto)
    {
        if (settingDto.Architecture is null)
            return;

        if (settingDto.Architecture == string.Empty)
            throw new FeatureConfigException(
                $"Architecture field is empty. Add a value or remove field altogether");

        var architectureList = settingDto.Architecture.Split(',')
            .Select(l => l.Trim().ToLowerInvariant()).ToArray();

        var notSupported = architectureList.Except(_validArchitectures).ToArray();

        if (notSupported.Any())
            throw new FeatureConfigException($"Not supported architecture found: [{string.Join(",", notSupported)}]");

        var duplicates = architectureList
            .GroupBy(l => l)
            .Where(l => l.Count() > 1)
            .Select(l => l.Key)
            .ToArray();

        if (duplicates.Any())
            throw new FeatureConfigException($"Duplicated architecture found: [{string.Join(",", duplicates)}]");
    }

    public void ChannelIsValid(SettingDto settingDto)
    {
        if (settingDto.Channel == null)
            return;

        if (settingDto.Channel == string.Empty)
            throw new FeatureConfigException(
                $"Channel field is empty. Add a value or remove field altogether");

        // Uses the same normalisation as the other lists, so "Channel-Beta" is accepted as
        // channel-beta.
        var channelsList = settingDto.Channel.Split(',')
            .Select(l => l.Trim().ToLowerInvariant()).ToArray();

        var notSupported = channelsList.Except(_distributionChannels).ToArray();

        if (notSupported.Any())
            throw new FeatureConfigException($"Not supported channel found: [{string.Join(",", notSupported)}]");

        var duplicates = channelsList
            .GroupBy(l => l)
            .Where(l => l.Count() > 1)
            .Select(l => l.Key)
            .ToArray();

        if (duplicates.Any())
            throw new FeatureConfigException($"Duplicated channels found: [{string.Join(",", duplicates)}]");
    }

    public void VersionIsValid(SettingDto settingDto)
    {
        if (settingDto.AppVersion == null)
            return;

        if (settingDto.AppVersion == string.Empty)
            throw new FeatureConfigException(
                $"Version field is empty. Add a value or remove field altogether");

        // A plain version such as 1.2.3 passes here without any comparison sign.
        if (Version.TryParse(settingDto.AppVersion, out var _))
            return;

        // Otherwise the signs are stripped and the number part must parse. For example, ">=1.2.3"
        // parses as 1.2.3, but ">=2" fails because Version needs at least major.minor. The regex
        // then requires the value to start with a single < or >, optionally followed by =, then a
        // digit. So "=>1.2" and "1.2>" are rejected even though their stripped forms parse.
        if (!Version.TryParse(settingDto.AppVersion.Replace("=", "").Replace("<", "").Replace(">", ""),
                out var version))
            throw new FeatureConfigException($"Version format not supported [{settingDto.AppVersion}]");

        var strRgx = @"^[<>]=?[0-9].*";
        if (!Regex.Match(settingDto.AppVersion, strRgx).Success)
            throw new FeatureConfigException($"Version format not supported [{settingDto.AppVersion}]");
    }

    public void AdditionalParametersAreValid(SettingDto settingDto)
    {
        if (settingDto.Additional is null)
            return;

        // A null conversion result, a null entry value, or a string value that is blank after
        // whitespace each throw. Any other non-null value passes unchecked.
        var optionalSettings =
            settingDto.GetAdditional<Dictionary<string, object>>();

        if (optionalSettings is null)
            throw new FeatureConfigException(
                $"Optional setting format not supported [{settingDto.Additional}]");

        foreach (var optionalSetting in optionalSettings)
        {
            if (optionalSetting.Value is null)
                throw new FeatureConfigException($"Optional setting format not supported [{optionalSetting.Key}]");

            if (optionalSetting.Value is string &&
                string.IsNullOrWhiteSpace(optionalSetting.Value.ToString()))
                throw new FeatureConfigException($"Optional setting format not supported [{optionalSetting.Key}]");
        }
    }

    private static void IsInt(object value)
    {
        // Accepts long as well as int, so a whole number boxed as either type passes. A double or
        // decimal throws.
        if (value is not int && value is not long)
            throw new FeatureConfigException($"[{value}] is not int");
    }

    private static void IsBool(object value)
    {
        if (value is not bool)
            throw new FeatureConfigException($"[{value}] is not bool");
    }

    private static void IsString(object value)
    {
        if (value is not string)
            throw new FeatureConfigException($"[{value}] is not string");
    }

    /// <summary>
    /// Complex values must already be a JsonElement. A plain string holding JSON text fails.
    /// </summary>
    private static void IsComplex(object value)
    {
        if (value is not JsonElement)
            throw new FeatureConfigException($"[{value}] is not a valid JSON element");
    }
}
