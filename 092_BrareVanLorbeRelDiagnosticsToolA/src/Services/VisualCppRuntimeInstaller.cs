/*
 * Obtains the Visual C++ redistributable that matches the OS architecture. TryInstallRuntime first
 * runs the runtime reset, then downloads the installer into the runtime folder and launches it
 * through the shell. DownloadVisualCppRuntime instead opens the installer address without
 * elevation. Every failure in either path is logged and swallowed, so callers continue normally.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics;
using BrareVan.LorbeRel.Diagnostics.Common;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

internal class VisualCppRuntimeInstaller : IVisualCppRuntimeInstaller
{
    private const string Arm64Url = "https://aka.ms/vs/17/release/vc_redist.arm64.exe";
    private const string X64Url = "https://aka.ms/vs/17/release/vc_redist.x64.exe";

    private readonly ILogger<IVisualCppRuntimeInstaller> _logger;
    private readonly IProcessLauncher _processLauncher;
    private readonly VisualCppRuntimeReset _visualCppRuntimeReset;
    private static string VisualCppRuntimeFolder => Paths.VisualCppRuntimeFolder;

    public VisualCppRuntimeInstaller(ILogger<IVisualCppRuntimeInstaller> logger, VisualCppRuntimeReset visualCppRuntimeReset, IProcessLauncher processLauncher)
    {
        _logger = logger;
        _processLauncher = processLauncher;
        _visualCppRuntimeReset = visualCppRuntimeReset;
    }

    public async Task TryInstallRuntime()
    {
        // Read outside the try block; only the steps below are guarded by the catch.
        string url = GetUrlToDownload();

        try
        {
            _visualCppRuntimeReset.Execute();

            // The local file name is the last segment of the address path, so each architecture
            // gets its own installer file name.
            string fileName = Path.GetFileName(new Uri(url).LocalPath);
            if (!Directory.Exists(VisualCppRuntimeFolder))
            {
                Directory.CreateDirectory(VisualCppRuntimeFolder);
            }

            var filePath = Path.Combine(VisualCppRuntimeFolder, fileName);

            using var httpClient = new HttpClient();
            _logger.LogInformation("Downloading file from {url}", url);
            var response = await httpClient.GetAsync(url);

            // Non-success status codes throw here and end in the catch, so nothing is written or
            // launched.
            response.EnsureSuccessStatusCode();
            await WriteWebPageToDisk(filePath, response);
            _logger.LogInformation("File downloaded to {path}", filePath);

            // Launch returns as soon as the installer starts; the installation result is not
            // awaited.
            _processLauncher.ShellExecute(filePath);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to download or execute file");
        }
    }

    public string GetUrlToDownload()
    {
        // Any architecture other than Arm64, including 32-bit x86, gets the x64 installer.
        return RuntimeInformation.OSArchitecture == Architecture.Arm64
            ? Arm64Url
            : X64Url;
    }

    public void DownloadVisualCppRuntime()
    {
        try
        {
            _processLauncher.ShellExecuteUnElevated(GetUrlToDownload());
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to open {url} via browser", GetUrlToDownload());
        }
    }

    private static async Task WriteWebPageToDisk(string filePath, HttpResponseMessage response)
    {
        // FileMode.Create overwrites an installer left by an earlier run.
        await using var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
        await response.Content.CopyToAsync(fileStream).ConfigureAwait(false);
    }
}
