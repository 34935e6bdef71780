/*
 * Looks for Firefox extension state under the roaming application data folder's
 * Mozilla\Firefox\Profiles directory, using the injected file reader for all disk access.
 */
using System;
using System.Linq;
using BrareVan.TelriRen.Shared.IO;

namespace BrareVan.TelriRen.Shared.States;

internal class FirefoxExtensionInstallationChecker : IFirefoxExtensionInstallationChecker
{
    private static readonly string _appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    private static readonly string _searchPath = _appData + @"\Mozilla\Firefox\Profiles\";
    private const string ExtensionSettingsFile = "extension-preferences.json";
        
    private readonly IFileReader _fileReader;

    public FirefoxExtensionInstallationChecker(IFileReader fileReader)
    {
        _fileReader = fileReader;
    }

    public bool HasUserAccess()
        => _fileReader.CanAccessDirectoryContents(_searchPath);

    /// <summary>
    /// True when any extension-preferences.json text returned for the profiles contains the key,
    /// ignoring case; with no files found the result is false.
    /// </summary>
    public bool IsExtensionInstalled(string extensionKey)
        => _fileReader
            .GetDirectoryFileContentsRecursively(_searchPath, ExtensionSettingsFile)
            .Any(f => f.IndexOf(extensionKey, StringComparison.OrdinalIgnoreCase) >= 0);
}
