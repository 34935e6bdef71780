/*
 * Managed path and startup-argument pair that NDivertWrapper copies into NativePathCommandArgs for
 * the driver calls.
 */
namespace BrareVan.Liberation.NDivert.Models
{
    internal readonly struct NDivertPathCommandArgs
    {
        public readonly string Path;
        public readonly string StartupArgs;

        public NDivertPathCommandArgs(string path, string startupArgs)
        {
            Path = path;
            StartupArgs = startupArgs;
        }
    }
}
