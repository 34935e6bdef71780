/*
 * Holds the default prefix for pipe names, written as a verbatim string with backslashes.
 */
namespace BrareVan.Communication.Pipes;

public static class DefaultPipesConfiguration
{
    public const string BrareVanPipesPrefix = @"brarevan\v1\";
}
