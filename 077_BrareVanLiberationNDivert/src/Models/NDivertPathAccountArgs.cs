/*
 * Managed input holding a path, startup arguments and an account name; NDivertWrapper copies each
 * one into a NativePathAccountArgs before calling the driver.
 */
namespace BrareVan.Liberation.NDivert.Models
{
    internal readonly struct NDivertPathAccountArgs
    {
        public readonly string Path;
        public readonly string StartupArgs;
        public readonly string AccountName;

        public NDivertPathAccountArgs(string path, string startupArgs, string accountName)
        {
            Path = path;
            StartupArgs = startupArgs;
            AccountName = accountName;
        }
    }
}
