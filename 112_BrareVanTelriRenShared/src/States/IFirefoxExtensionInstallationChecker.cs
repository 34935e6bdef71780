namespace BrareVan.TelriRen.Shared.States;

public interface IFirefoxExtensionInstallationChecker
{
    bool HasUserAccess();

    bool IsExtensionInstalled(string extensionKey);
}
