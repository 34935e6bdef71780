/*
 * Holds shared constants for two file extensions and a build number.
 */
namespace FeatureConfig;

public class Consts
{
    public const string JsonExtension = "json";
    public const string HashExtension = "sha1";
    public const int Windows11ReleaseBuildVersion = 22000;
}
