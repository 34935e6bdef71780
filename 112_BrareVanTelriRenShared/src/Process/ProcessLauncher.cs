using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using BrareVan.Validation.FileSigning;
using BrareVan.Validation.FileSigning.Enums;

namespace BrareVan.TelriRen.Shared.Process;

public interface IProcessLauncher
{
    Task<int> LaunchWithValidation(string path, string arguments);

    Task<int> LaunchAndWaitForExit(string path, string arguments);

    void LaunchBrowser(string url);
}

/// <summary>
/// Starts programs and waits for their exit code. LaunchWithValidation first checks the file's signature and
/// refuses to start a file that is not validly signed.
/// </summary>
public class ProcessLauncher : IProcessLauncher
{
    private readonly IFileSigningValidator _fileSigningValidator;

    public ProcessLauncher(IFileSigningValidator fileSigningValidator)
    {
        _fileSigningValidator = fileSigningValidator;
    }

    public Task<int> LaunchWithValidation(string path, string arguments)
    {
        var result = _fileSigningValidator.VerifyFileSignature(path);
        if (result != FileSignatureVerificationResult.Success)
        {
            throw new InvalidOperationException($"Refused to launch {path}: signature check gave {result}");
        }

        // Off Windows a downloaded file runs only once it is marked executable.
        if (!OperatingSystem.IsWindows())
        {
            File.SetUnixFileMode(path, File.GetUnixFileMode(path) | UnixFileMode.UserExecute);
        }

        return LaunchAndWaitForExit(path, arguments);
    }

    public async Task<int> LaunchAndWaitForExit(string path, string arguments)
    {
        using var process = System.Diagnostics.Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false });
        await process!.WaitForExitAsync();
        return process.ExitCode;
    }

    public void LaunchBrowser(string url) =>
        System.Diagnostics.Process.Start(new ProcessStartInfo(url) { UseShellExecute = true })?.Dispose();
}
