namespace BrareVan.TelriRen.Shared.Browsing;

public interface IDefaultBrowserLauncher
{
    void LaunchUrl(string url);
}
