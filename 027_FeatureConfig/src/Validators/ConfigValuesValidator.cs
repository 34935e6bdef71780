/*
 * Checks the deserialized feature config DTOs against value rules and throws
 * FeatureConfigException on the first failure. The version table is shared by two checks:
 * ConfigVersionIsSupported rejects versions that are not in it, and OnlySupportedTypes looks up
 * the allowed type names for a version, so the version must be checked first. The other methods
 * check that the config and setting arrays are non-empty, that feature names are present and
 * unique, and that each setting value has the runtime type its config declares.
 */
using System.Text.Json;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;

namespace FeatureConfig.Validators;
public class ConfigValuesValidator
{
    /// <summary>
    /// Keys are versions, values are supported types
    /// </summary>
    private readonly Dictionary<int, string[]> _versionTypeSupport = new()
    {
        { 1, ["int", "string", "bool"] },
        { 2, ["int", "string", "bool", "complex"] }
    };

    /// <summary>
    /// Config version must be one of the supported versions
    /// </summary>
    /// <param name="featureConfigDto"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public void ConfigVersionIsSupported(FeatureConfigDto featureConfigDto)
    {
        if (!_versionTypeSupport.ContainsKey(featureConfigDto.Version))
        {
            throw new FeatureConfigException($"Config version [{featureConfigDto.Version}] is not supported");
        }
    }

    /// <summary>
    /// Required feature's field cannot be empty
    /// </summary>
    /// <param name="configDto"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public void FeatureNameIsNotEmpty(ConfigDto configDto)
    {
        if (string.IsNullOrEmpty(configDto.Feature))
        {
            throw new FeatureConfigException("Features name is null or empty");
        }
    }

    /// <summary>
    /// Only supported types of features are parsed.
    /// </summary>
    /// <param name="version"></param>
    /// <param name="configsDto"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public void OnlySupportedTypes(int version, ConfigDto configsDto)
    {
        // An unknown version passes silently here, so this check only means something after
        // ConfigVersionIsSupported has accepted the version.
        if (!_versionTypeSupport.TryGetValue(version, out var supportedTypes))
        {
            return;
        }


        // Example: a config of type complex under version 1 is not in the list and is rejected.
        if (!supportedTypes.Contains(configsDto.Type))
        {
            throw new FeatureConfigException("Feature config's value type not supported");
        }
    }

    /// <summary>
    /// Feature names must be unique.
    /// </summary>
    /// <param name="configs"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public void FeatureNamesAreUnique(ConfigDto[] configs)
    {
        // Names are trimmed before grouping, so "beta" and " beta " count as duplicates. Grouping
        // stays case-sensitive, so "Beta" and "beta" do not. Each repeated name appears once in
        // the message.
        var duplicatedConfigsNames = configs
            .Select(l => l.Feature.Trim())
            .ToArray()
            .GroupBy(l => l)
            .Where(l => l.Count() > 1)
            .Select(l => l.Key)
            .ToArray();

        if (duplicatedConfigsNames.Length != 0)
        {
            throw new FeatureConfigException("Feature config names are duplicated: [" + string.Join(",", duplicatedConfigsNames) + "]");
        }
    }

    /// <summary>
    /// Features must be provided
    /// </summary>
    /// <param name="configs"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public void FeaturesAreProvided(ConfigDto[] configs)
    {
        // The caller runs the null checks before this, because Any needs a non-null array.
        if (!configs.Any())
        {
            throw new FeatureConfigException("Feature configs not provided");
        }
    }

    /// <summary>
    /// Settings, inside a feature, must be provided
    /// </summary>
    /// <param name="settings"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public void SettingsAreProvided(SettingDto[] settings)
    {
        if (!settings.Any())
        {
            throw new FeatureConfigException("Settings are not provided");
        }
    }

    /// <summary>
    /// Setting's value must match the setting's type
    /// </summary>
    /// <param name="configDto"></param>
    /// <param name="settingDto"></param>
    /// <exception cref="FeatureConfigException"></exception>
    public void SettingValueIsProvided(ConfigDto configDto, SettingDto settingDto)
    {
        // Each case checks the boxed runtime type the value was deserialized into. A type name
        // outside the four cases throws in default.
        switch (configDto.Type)
        {
            case "int":
                // An int value may arrive boxed as long or as int, so both casts are tried. A long
                // is then range-checked, and a boxed int needs no check.
                var valueInt = settingDto.Value as long?;
                if (valueInt is null && settingDto.Value as int? is null)
                {
                    throw new FeatureConfigException($"[{configDto.Feature}] features value of type [{configDto.Type}] is empty or miss-matches the object [{settingDto.Value}]");
                }
                // Example: a long of 3000000000 exceeds int.MaxValue (2147483647) and is rejected.
                // When valueInt is null the pattern is false and the value passes.
                if (valueInt is > int.MaxValue or < int.MinValue)
                {
                    throw new FeatureConfigException($"[{configDto.Feature}] features value of type [{configDto.Type}] is does not fit into known type's size [{settingDto.Value}]");
                }

                break;
            case "bool":
                if (settingDto.Value is not bool)
                {
                    throw new FeatureConfigException($"[{configDto.Feature}] features value of type [{configDto.Type}] is empty or miss-matches the object [{settingDto.Value}]");
                }

                break;
            case "string":
                // A non-string value makes the cast null, so it is rejected with the same message
                // as an empty or whitespace-only string.
                if (string.IsNullOrWhiteSpace(settingDto.Value as string))
                {
                    throw new FeatureConfigException($"[{configDto.Feature}] features value of type [{configDto.Type}] is empty or miss-matches the object [{settingDto.Value}]");
                }

                break;
            case "complex":
                // A complex value must be a raw JsonElement; any other object, including null, is
                // rejected.
                if (settingDto.Value is not JsonElement)
                {
                    throw new FeatureConfigException($"[{configDto.Feature}] features value of type [{configDto.Type}] is empty or miss-matches the object [{settingDto.Value}]");
                }

                break;
            default:
                throw new FeatureConfigException($"Value type ({configDto.Type}) is unknown");
        }
    }
}
