/*
 * Contract to enable, disable and query startup entries by name.
 */
namespace BrareVan.Liberation.OS.Startup;

public interface IAppStartup
{
    void Disable(string name);
    void Enable(string name, string path);
    bool IsEnabled(string name);
}
