/*
 * Validates a feature config JSON file from disk in stages and throws FeatureConfigException, or
 * FileNotFoundException for a missing path, at the first problem. ValidateJsonStrict reads the
 * bytes, strips a leading UTF-8 BOM, parses them and checks top-level keys for duplicates. It then
 * calls ValidateJsonMainParts, which checks the raw field structure, deserializes into
 * FeatureConfigDto, rejects null arrays and checks values. The returned DTO then goes through the
 * per-setting checks. The four validator instances are static and shared by every call.
 */
using System.Text.Json;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;
using FeatureConfig.Helpers;

namespace FeatureConfig.Validators;

public static class FeatureConfigValidator
{
    private static readonly JsonStructureValidator _jsonStructureValidator = new();
    private static readonly NullValidator _nullValidator = new();
    private static readonly ConfigValuesValidator _configValuesValidator = new();
    private static readonly SettingValidator _settingValidator = new();

    /// <summary>
    /// Checks if json file is valid according to specifications in the FeatureConfig repository.
    ///
    /// NOTE: This method does not perform full validation, some aspects can be only checked in runtime.
    /// </summary>
    /// <param name="jsonPath"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public static void ValidateJsonStrict(string jsonPath)
    {
        JsonValidator.FileExist(jsonPath);
        // Parsing must come first, because the duplicate check and the structure checks both read
        // the parsed document.
        var(parsedDocument, utf8Body) = ReadAndParse(jsonPath);

        JsonIsValid(parsedDocument);
        // Per-setting checks run last, on a DTO that has already passed the structural, null and
        // value checks.
        SettingValuesAreValid(ValidateJsonMainParts(utf8Body, parsedDocument));
    }

    /// <summary>
    /// Skipping BOM from the beginning
    /// </summary>
    /// <param name="jsonPath"></param>
    /// <returns></returns>
    /// <exception cref="FeatureConfigException"></exception>
    private static(JsonDocument parsedDocument, U8String utf8Body) ReadAndParse(string jsonPath)
    {
        // U8String is assigned directly from the byte array, so the whole file is read into memory
        // at once.
        U8String utf8Body = File.ReadAllBytes(jsonPath);

        utf8Body = RemoveStartingBom(utf8Body);
        var parsedDocument = JsonValidator.IsValid(utf8Body);

        return (parsedDocument, utf8Body);
    }

    /// <summary>
    /// Order matters here. Field names are checked on the raw JSON before typed deserialization,
    /// and null arrays are rejected before ConfigValuesAreValid loops over Configs and Settings.
    /// </summary>
    public static FeatureConfigDto ValidateJsonMainParts(U8String json, JsonDocument parsedDocument)
    {
        JsonStructureIsValid(json, parsedDocument);
        var dto = JsonApi.DeserializeFeatureConfig(json);

        DoesNotContainNulls(dto);
        ConfigValuesAreValid(dto);

        return dto;
    }

    private static void JsonIsValid(JsonDocument parsedDocument)
    {
        JsonValidator.NoDuplication(parsedDocument);
    }

    private static U8String RemoveStartingBom(U8String utf8Span)
    {
        // Input shorter than the three BOM bytes is returned unchanged.
        if (utf8Span.Length < 3)
        {
            return utf8Span;
        }

        if (utf8Span[0] == 0xEF && utf8Span[1] == 0xBB && utf8Span[2] == 0xBF)
        {
            // Skip the UTF-8 BOM (EF BB BF) if present
            return utf8Span.Data.AsSpan().Slice(3).ToArray();
        }

        return utf8Span;
    }

    private static void JsonStructureIsValid(U8String json, JsonDocument parsedDocument)
    {
        JsonStructureValidator.VersionValueIsInt(parsedDocument);
        
        // The document is deserialized twice. This first pass keeps each config as an untyped
        // node, so missing and unknown config fields can be reported with the config's zero-based
        // index.
        var structure = JsonApi.Deserialize<JsonStructure>(json.Data);
        for (var i = 0; i < structure.Configs.Length; i++)
        {
            ValidateSettingsStructure(structure.Configs[i], i);
        }
        
        // The second pass types Feature and keeps settings as nodes, so setting field errors can
        // name their feature.
        var structureSettings = JsonApi.Deserialize<JsonStructureSettings>(json.Data);
        foreach (var setting in structureSettings.Configs)
        {
            ValidateSettingsConfigNode(setting);
        }
    }

    private static void ValidateSettingsConfigNode(JsonConfigSettings configSettings)
    {
        for (var i = 0; i < configSettings.Settings.Length; i++)
        {
            ValidateSettingsNode(configSettings.Settings[i], configSettings.Feature, i);
        }
    }

    private static void ValidateSettingsStructure(System.Text.Json.Nodes.JsonNode jsonStructureConfig, int nodeIndex)
    {
        try
        {
            _jsonStructureValidator.ConfigContainsMandatoryFields(jsonStructureConfig.ToString());
        }
        catch (FeatureConfigException e)
        {
            // The original message is kept and the node index is appended. Example: a config
            // missing Type at index 2 gives "...: `Type`. Node #: 2."
            throw new FeatureConfigException($"{e.Message} Node #: {nodeIndex}.", e);
        }
    }
    
    private static void ValidateSettingsNode(System.Text.Json.Nodes.JsonNode settingsNode, string featureName, int nodeIndex)
    {
        var jsonSetting = settingsNode.ToString();
        try
        {
            // Unknown setting fields are reported before missing mandatory ones.
            _jsonStructureValidator.SettingContainsOnlyOptionalFields(jsonSetting);
            _jsonStructureValidator.SettingContainsMandatoryFields(jsonSetting);
        }
        catch (FeatureConfigException e)
        {
            throw new FeatureConfigException($"{e.Message} Feature: `{featureName}`, Node #: {nodeIndex}.", e);
        }
    }

    private static void DoesNotContainNulls(FeatureConfigDto featureConfigDto)
    {
        _nullValidator.NotNull(featureConfigDto);
        _nullValidator.NotNull(featureConfigDto.Configs);
        foreach (var configDto in featureConfigDto.Configs)
        {
            _nullValidator.NotNull(configDto.Settings);
        }
    }

    private static void ConfigValuesAreValid(FeatureConfigDto featureConfigDto)
    {
        _configValuesValidator.ConfigVersionIsSupported(featureConfigDto);
        _configValuesValidator.FeaturesAreProvided(featureConfigDto.Configs);
        _configValuesValidator.FeatureNamesAreUnique(featureConfigDto.Configs);

        foreach (var configDto in featureConfigDto.Configs)
        {
            _configValuesValidator.FeatureNameIsNotEmpty(configDto);
            // The file's Version is passed in so the type check uses that version's allowed types.
            _configValuesValidator.OnlySupportedTypes(featureConfigDto.Version, configDto);
            _configValuesValidator.SettingsAreProvided(configDto.Settings);
            foreach (var settingDto in configDto.Settings)
            {
                _configValuesValidator.SettingValueIsProvided(configDto, settingDto);
            }
        }
    }

    private static void SettingValuesAreValid(FeatureConfigDto featureConfigDto)
    {
        foreach (var configDto in featureConfigDto.Configs)
        {
            // Weight uniqueness is checked once per config, before its settings are examined one
            // by one.
            _settingValidator.WeightsAreUnique(configDto);

            foreach (var settingDto in configDto.Settings)
            {
                _settingValidator.ArchitectureIsValid(settingDto);
                _settingValidator.ChannelIsValid(settingDto);
                _settingValidator.OsIsValid(settingDto);
                _settingValidator.VersionIsValid(settingDto);
                _settingValidator.ValueMatchesType(configDto, settingDto);
                _settingValidator.AdditionalParametersAreValid(settingDto);
            }
        }
    }
    
    /// <summary>
    /// These records exist only to deserialize parts of the document for the structure checks
    /// above.
    /// </summary>
    private record JsonStructure(System.Text.Json.Nodes.JsonNode[] Configs);

    private record JsonStructureSettings(JsonConfigSettings[] Configs);

    private record JsonConfigSettings(string Feature, System.Text.Json.Nodes.JsonNode[] Settings);
}
