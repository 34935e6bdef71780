/*
 * Returns true only when the instance is null; featureName is ignored.
 */
using FeatureConfig.Core.Interfaces;

namespace FeatureConfig.Validators;

public class DefaultCustomValidator: ICustomValidator
{
    public bool Validate(object instance, string featureName)
    {
        return instance == null;
    }
}
