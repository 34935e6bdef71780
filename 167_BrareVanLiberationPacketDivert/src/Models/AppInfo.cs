/*
 * Immutable description of one application: path, name, startup arguments and AppType, each set
 * once in the constructor.
 */
namespace BrareVan.Liberation.PacketDivert.Models
{
    public class AppInfo
    {
        public AppInfo(string path, string name, string startupArgs, AppType appType)
        {
            this.Path = path;
            this.StartupArgs = startupArgs;
            this.AppType = appType;
            this.Name = name;
        }

        public string Path { get; }

        public string StartupArgs { get; }

        public AppType AppType { get; }

        public string Name { get; }
    }
}
