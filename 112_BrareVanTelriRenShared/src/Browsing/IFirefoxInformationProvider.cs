namespace BrareVan.TelriRen.Shared.Browsing;

public interface IFirefoxInformationProvider
{
    string GetRegistryKeyName();

    bool GetFirefoxPath(out string firefoxPath);
}
