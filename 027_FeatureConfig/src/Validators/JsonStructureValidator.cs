/*
 * Checks the field names in config and setting JSON fragments, and the type of the root Version
 * value. GetFields reads a fragment's top-level keys. Set differences against fixed lists then
 * give the missing mandatory fields and the fields that are not allowed. Each method throws
 * FeatureConfigException listing the offending names, separated by commas.
 */
using System.Text.Json;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Helpers;

namespace FeatureConfig.Validators;

public class JsonStructureValidator
{
    private readonly string[] _mandatoryConfigFields = ["Feature", "Type", "Settings"];
    private readonly string[] _mandatorySettingFields = ["Value", "Weight"];
    /// <summary>
    /// A setting may contain only the mandatory and optional names, and key matching is
    /// case-sensitive.
    /// </summary>
    private readonly string[] _optionalSettingsFields = ["Os", "Architecture", "AppVersion", "Channel", "Additional"];

    public void ConfigContainsMandatoryFields(string json)
    {
        var fields = GetFields(json);

        // Missing fields are the mandatory names absent from the keys, and any other key makes the
        // config invalid. Example: the keys Feature, Settings and Extra give missing `Type`, which
        // is reported before the unsupported `Extra`.
        var missingFields = _mandatoryConfigFields
            .Except(fields?.Intersect(_mandatoryConfigFields) ?? [])
            .ToArray();
        var supportedFields = fields?.Except(_mandatoryConfigFields).ToArray() ?? [];

        if (missingFields.Length != 0)
        {
            throw new FeatureConfigException("Config does not have one or more mandatory fields: `" + string.Join(", ", missingFields) + "`.");
        }

        if (supportedFields.Length != 0)
        {
            throw new FeatureConfigException("Config contains unsupported fields: `" + string.Join(", ", supportedFields) + "`.");
        }
    }

    public void SettingContainsMandatoryFields(string json)
    {
        var fields = GetFields(json);
        var missingFields = _mandatorySettingFields.Except(fields?.Intersect(_mandatorySettingFields) ?? []).ToArray();

        if (missingFields.Length != 0)
        {
            throw new FeatureConfigException("Settings does not have one or more mandatory fields: `" + string.Join(", ", missingFields) + "`.");
        }
    }

    public void SettingContainsOnlyOptionalFields(string json)
    {
        var fields = GetFields(json);
        var supportedFields = fields
            ?.Except(_mandatorySettingFields)
            .Except(_optionalSettingsFields)
            .ToArray() ?? [];
            
        if (supportedFields.Length != 0)
        {
            throw new FeatureConfigException("Settings contains unsupported fields: `" + string.Join(", ", supportedFields) + "`.");
        }
    }
    /// <summary>
    /// `Version` value must be integer
    /// </summary>
    /// <param name="jsonDocument"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public static void VersionValueIsInt(JsonDocument jsonDocument)
    {
        var rootElement = jsonDocument.RootElement;

        JsonElement version;
        try
        {
            // Any failure while looking up the property is reported as undefined, not only a
            // missing key.
            version = rootElement.GetProperty(nameof(ValidateVersionDto.Version));
        }
        catch
        {
            throw new FeatureConfigException($"{nameof(ValidateVersionDto.Version)} value is not defined");
        }

        if (version.ValueKind != JsonValueKind.Number)
        {
            throw new FeatureConfigException($"{nameof(ValidateVersionDto.Version)} value is not an integer, it is a: {version.ValueKind}");
        }

        // A JSON number such as 1.5 or 3000000000 passes the kind check but fails here.
        if (!version.TryGetInt32(out _))
        {
            throw new FeatureConfigException($"{nameof(ValidateVersionDto.Version)} value is not integer");
        }
    }

    private static string[] GetFields(string json)
    {
        // Only the top-level keys are used, and their values are ignored.
        return JsonApi
            .Deserialize<Dictionary<string, object>>(json)
            .Keys
            .ToArray();
    }

    /// <summary>
    /// Used only through nameof, to name the Version property.
    /// </summary>
    private record ValidateVersionDto(int Version);
}
