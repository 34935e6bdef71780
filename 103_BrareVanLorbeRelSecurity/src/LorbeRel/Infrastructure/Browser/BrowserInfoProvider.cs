using Microsoft.Win32;

namespace LorbeRel.Infrastructure.Browser;

internal class BrowserInfoProvider : IBrowserInfoProvider
{
    private const string UserChoiceKey = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice";

    /// <summary>
    /// The ProgId the user chose for http links; "unknown" where there is no registry (not Windows).
    /// </summary>
    public string GetDefaultBrowser()
    {
        if (!OperatingSystem.IsWindows())
        {
            return "unknown";
        }

        using var key = Registry.CurrentUser.OpenSubKey(UserChoiceKey);
        return key?.GetValue("ProgId") as string ?? "unknown";
    }
}
