using BrareVan.CaldeTo.Utils.Interfaces;
using BrareVan.CaldeTo.Utils.Model;
using LorbeRel.Core.Models.WinDivert;
using BrareVan.LorbeRel.ThreatProtection.Runner.FileInteraction;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.WinDivert;

public interface ILorbeRelWinDivertLocator
{
    ServiceDescriptor GetInstalledWinDivert();
    string GetInstallDirectory();
    WinDivertType Detect();
}

public class LorbeRelWinDivertLocator : ILorbeRelWinDivertLocator
{
    private readonly IWinDivertLocator _winDivertLocator;
    private readonly ILorbeRelDirectoryDetector _lorbeRelDirectoryDetector;

    public LorbeRelWinDivertLocator(
        IWinDivertLocator winDivertLocator,
        ILorbeRelDirectoryDetector lorbeRelDirectoryDetector)
    {
        _winDivertLocator = winDivertLocator;
        _lorbeRelDirectoryDetector = lorbeRelDirectoryDetector;
    }

    public ServiceDescriptor GetInstalledWinDivert()
    {
        return _winDivertLocator.GetAsService();
    }

    public string GetInstallDirectory()
    {
        return _winDivertLocator.GetCurrentInstallDirectory();
    }

    /// <summary>
    /// Both lookups are always made before deciding, since each branch needs the install directory.
    /// </summary>
    public WinDivertType Detect()
    {
        ServiceDescriptor winDivertService = GetInstalledWinDivert();
        string installDirectory = GetInstallDirectory();

        if (!winDivertService.IsEmpty)
        {
            return RunningWinDivertDetection(installDirectory);
        }

        return NotRunningWinDivertDetection(installDirectory);
    }

    /// <summary>
    /// A running driver counts as ours only when its path is known and lies in the product
    /// directory; anything else is Unknown so it is never removed.
    /// </summary>
    private WinDivertType RunningWinDivertDetection(string installPath)
    {
        if (string.IsNullOrWhiteSpace(installPath))
        {
            // WinDivert is running, but we have not managed to get installation path
            return WinDivertType.Unknown;
        }

        if (!_lorbeRelDirectoryDetector.IsMelranexDirectory(installPath))
        {
            // WinDivert is running, but path points not to melranex directory
            return WinDivertType.Unknown;
        }

        return WinDivertType.Melranex;
    }

    private WinDivertType NotRunningWinDivertDetection(string installPath)
    {
        // With no service found and no path, there is nothing installed to act on, so None is
        // returned instead of Unknown.
        if (string.IsNullOrWhiteSpace(installPath))
        {
            // WinDivert is not running, and we are not able to get InstallPath from its service
            return WinDivertType.None;
        }

        if (!_lorbeRelDirectoryDetector.IsMelranexDirectory(installPath))
        {
            // WinDivert is not running and path points not to lorberel, so it is not ours
            return WinDivertType.Unknown;
        }

        // path is from lorberel directory and service is not running, we can safely remove it
        return WinDivertType.Melranex;
    }
}
