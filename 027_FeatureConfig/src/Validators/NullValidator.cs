/*
 * Each of the three overloads throws FeatureConfigException, naming the type, when the given
 * feature config, config array or setting array is null, and otherwise returns without effect.
 */
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;

namespace FeatureConfig.Validators;

public class NullValidator
{
    public void NotNull(FeatureConfigDto obj)
    {
        if (obj is null)
        {
            throw new FeatureConfigException($"{nameof(FeatureConfigDto)} is null");
        }
    }

    public void NotNull(ConfigDto[] obj)
    {
        if (obj is null)
        {
            throw new FeatureConfigException($"{nameof(ConfigDto)} array is null");
        }
    }

    public void NotNull(SettingDto[] obj)
    {
        if (obj is null)
        {
            throw new FeatureConfigException($"{nameof(SettingDto)} array is null");
        }
    }
}
