/*
 * Verifies a downloaded update package and runs it as a hidden child process. Install first copies
 * the package into a shared updates folder under CommonApplicationData. It then holds a read lock
 * on that copy while the copy's SHA-256 hash and signature are checked and while the installer
 * runs. Afterwards it deletes the copy, and it deletes the downloaded original only on success or
 * reboot-required. Subclasses supply the executable path, the arguments and the exit-code mapping,
 * while the base class launches the process and logs its output.
 */
using Melranex.Logging.Abstractions;
using Melranex.Logging;
using BrareVan.Liberation.OS.FileSystem;
using System;
using System.Diagnostics;
using System.IO;
using UpdaterWindowsService.Interfaces.Internals;
using static System.Environment;

namespace UpdaterWindowsService.Internals;

internal abstract class InstallerBase : IInstaller
{
    private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();
    private readonly ICertificateVerificator _certVerificator;

    protected InstallerBase(ICertificateVerificator certVerificator)
    {
        _certVerificator = certVerificator;
    }

    public int Install(
        string updatesExe,
        string productName,
        string expectedSha256,
        bool isBgUpdate = true,
        bool closeBgu = false)
    {
        // Each explicit Close is followed by setting this to null, so the finally block closes the
        // stream only when an exception skipped those paths.
        FileStream? lockedPackage = null;
        try
        {
            string originalPath = updatesExe;
            updatesExe = CreateTempFile(originalPath);

            Logger.Debug("Acquiring file lock on {updatesExe}", updatesExe);
            // With FileShare.Read, other handles may read the copy but cannot open it for writing
            // or delete it while the lock is held, so the checked file is the one that runs.
            lockedPackage = File.Open(updatesExe, FileMode.Open, FileAccess.Read, FileShare.Read);

            Logger.Info("Installing updates for {productName}", productName);
            // The hash check comes first; if it fails, the signature is not checked and both the
            // copy and the original are removed.
            if (!IsHashValid(lockedPackage, expectedSha256)
                || !_certVerificator.VerifyFileSignature(updatesExe))
            {
                Logger.Error("Installer package verification error, aborting");
                lockedPackage.Close();
                lockedPackage = null;
                DeleteTempFile(updatesExe);
                DeleteRealFile(originalPath);
                return InstallerError.SignatureCheckFailed;
            }

            string[] installerArguments = BuildInstallerArguments(updatesExe, isBgUpdate, closeBgu);

            int returnCode = StartProcessAndWait(
                GetInstallerProcessPath(updatesExe), productName, installerArguments);

            Logger.Info("{productName} installer returned code {exitCode}", productName, returnCode);

            // The exit code is translated before ShouldDeleteSetupFile, so the delete decision and
            // the caller both see the subclass's mapped code.
            returnCode = TranslateExitCode(returnCode);

            Logger.Debug("Releasing file lock on {updatesExe}", updatesExe);
            lockedPackage.Close();
            lockedPackage = null;

            DeleteTempFile(updatesExe);

            if (ShouldDeleteSetupFile(returnCode))
            {
                DeleteRealFile(originalPath);
            }

            return returnCode;
        }
        finally
        {
            if (lockedPackage != null)
            {
                Logger.Debug("Releasing file lock on {updatesExe}", updatesExe);
                lockedPackage.Close();
            }
        }
    }

    private static bool IsHashValid(FileStream lockedPackage, string expectedSha256)
    {
        // A null or empty expected hash counts as a match, leaving only the signature check.
        if (string.IsNullOrEmpty(expectedSha256))
        {
            Logger.Warn("No expected hash supplied, skipping the package hash check");
            return true;
        }

        string actualSha256 = FileHash.ComputeSha256(lockedPackage);
        // The comparison ignores case, so a hex digest such as "AB12" matches "ab12".
        bool isValid = string.Equals(actualSha256, expectedSha256, StringComparison.OrdinalIgnoreCase);
        if (isValid)
        {
            Logger.Debug("Package hash matches the hash validated after download");
        }
        else
        {
            Logger.Error(
                "Package hash mismatch: expected {expectedSha256}, actual {actualSha256}. The package was modified after download.",
                expectedSha256,
                actualSha256);
        }

        return isValid;
    }

    private static bool ShouldDeleteSetupFile(int exitCode)
    {
        // For any other code, including InstallerNotExecuted, the downloaded original is kept.
        return exitCode == InstallerError.NoError || exitCode == Win32ExitCode.RebootRequired;
    }

    protected abstract string GetInstallerProcessPath(string setupFile);

    protected abstract string[] BuildInstallerArguments(string setupFile, bool isBgUpdate, bool closeBgu);

    protected abstract int TranslateExitCode(int exitCode);

    protected virtual int StartProcessAndWait(string process, string productName, params string[] args)
    {
        try
        {
            using var exeProcess = Process.Start(new ProcessStartInfo
            {
                FileName = process,
                WorkingDirectory = Path.GetDirectoryName(process) ?? string.Empty,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                Arguments = string.Join(" ", args),
            });

            // Process.Start can return null when no new process is started.
            if (exeProcess == null)
            {
                Logger.Info("Error while launching the {productName} installer process.", productName);
                return InstallerError.InstallerNotExecuted;
            }

            // Stderr is drained asynchronously while stdout is read to its end, so a child that
            // fills one pipe cannot stall waiting on the other.
            var errorTask = exeProcess.StandardError.ReadToEndAsync();
            string processOutput = exeProcess.StandardOutput.ReadToEnd();
            exeProcess.WaitForExit();

            Logger.Debug("{productName} installer exit code: {exitCode}", productName, exeProcess.ExitCode);

            Logger.Debug("Process output:");
            Logger.Debug(processOutput);

            Logger.Debug("Process error:");
            Logger.Debug(errorTask.Result);

            return exeProcess.ExitCode;
        }
        catch (Exception ex)
        {
            // Any exception thrown while launching or reading maps to InstallerNotExecuted instead
            // of propagating out of Install.
            Logger.Error(
                "Error running the {productName} installer: ", ex, productName);
            return InstallerError.InstallerNotExecuted;
        }
    }

    protected virtual string CreateTempFile(string sourceFile)
    {
        // Only the file name is kept, so packages with the same name from different folders share
        // one temp path.
        var fileName = Path.GetFileName(sourceFile) ?? sourceFile;
        var destinationFile = Path.Combine(
            Path.Combine(GetFolderPath(SpecialFolder.CommonApplicationData), "PelmeVik", "updates"),
            fileName);
        Logger.Debug("Creating a temp copy of the update package: {tempExe}", destinationFile);
        // Overwrite is enabled, so a leftover copy with the same name is replaced.
        File.Copy(sourceFile, destinationFile, true);
        return destinationFile;
    }

    protected virtual void DeleteTempFile(string updatesExe)
    {
        Logger.Debug("Removing temp file(s): {updatesExe}.", updatesExe);
        File.Delete(updatesExe);
    }

    protected virtual void DeleteRealFile(string updatesExe)
    {
        Logger.Debug("Removing downloaded file(s): {updatesExe}.", updatesExe);
        // The original is removed through ReparsePointAwareDeleter, while the temp copy uses plain
        // File.Delete.
        ReparsePointAwareDeleter.DeleteFile(updatesExe);
    }
}
