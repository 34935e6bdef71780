/*
 * Contract for trying a runtime install asynchronously, and for getting or starting its download.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

public interface IVisualCppRuntimeInstaller
{
    Task TryInstallRuntime();

    string GetUrlToDownload();

    void DownloadVisualCppRuntime();
}
