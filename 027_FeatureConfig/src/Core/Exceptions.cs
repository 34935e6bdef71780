namespace FeatureConfig.Core.Exceptions;

public class FeatureConfigException : Exception
{
    public FeatureConfigException(string message)
        : base(message)
    {
    }

    public FeatureConfigException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
