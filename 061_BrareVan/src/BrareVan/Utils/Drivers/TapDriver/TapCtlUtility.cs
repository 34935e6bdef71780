/*
 * Runs an external adapter-control executable at a caller-given path to create, delete and list
 * virtual network adapters, but only after the file's signature matches one of two allowed
 * certificates. Create and delete go through RunTapCtl, which captures stderr and the exit code
 * and waits up to 30 s. Listing reads stdout line by line into a dictionary keyed by interface
 * GUID. When the signature check fails, the process is never started: runs report exit code 1, and
 * listing returns an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BrareVan.Validation.Certificates;
using BrareVan.Validation.FileSigning;

namespace BrareVan.Utils.Drivers.TapDriver;

public class TapCtlUtility : ITapCtlUtility
{
    // Old signing certificate
    private const string OldCertThumbprint = "47b77b8d91fe90dec43731694f8d2e561dbeed08";

    // New signing certificate
    private const string NewCertThumbprint = "6c8460c71705a019f5f78af957a57e55d564fb3a";

    /// <summary>
    /// Shared by both certificate checks, alongside each thumbprint.
    /// </summary>
    private const string CertName = "lorberel s.a.";
    private const string CertIssuerOid = "2.5.4.15";
    private const int ProcessWaitingPeriodInMilliseconds = 30000;
    private readonly IFileSigningValidator _fileSigningValidator;

    public TapCtlUtility(IFileSigningValidator fileSigningValidator)
    {
        _fileSigningValidator = fileSigningValidator;
    }

    public TapCtlRunResult CreateInterface(string path, string hardwareId)
    {
        return CreateInterface(path, hardwareId, string.Empty);
    }

    /// <summary>
    /// Produces create --name "x" &lt;hwid&gt;. A blank name drops the option, leaving "create
    /// &lt;hwid&gt;" with two spaces.
    /// </summary>
    public TapCtlRunResult CreateInterface(string path, string hardwareId, string name)
    {
        var nameArg = string.IsNullOrWhiteSpace(name) ? "" : $"--name \"{name}\"";

        return RunTapCtl($"create {nameArg} {hardwareId}", path);
    }

    public TapCtlRunResult DeleteInterface(string path, string name)
    {
        // The name is quoted so that a name with spaces stays one argument.
        return RunTapCtl($"delete \"{name}\"", path);
    }

    /// <summary>
    /// Lines that are empty, that lack a tab, or whose first column is not a GUID are skipped; the
    /// second column becomes the value.
    /// </summary>
    public Dictionary<string, string> GetInterfacesList(string path, string hardwareId)
    {
        var tapInterfacesList = new Dictionary<string, string>();

        if (!IsSignatureValid(path))
        {
            return tapInterfacesList;
        }

        using var process = new Process();

        process.StartInfo = CreateProcessStartInfo($"list {hardwareId}", path);
        process.Start();
        process.OutputDataReceived += (sender, e) =>
        {
            if (string.IsNullOrEmpty(e.Data))
            {
                return;
            }

            var splitLine = e.Data.Split('\t');
            if (splitLine.Length < 2 || !Guid.TryParse(splitLine[0], out _))
            {
                return;
            }

            // Add throws if the same GUID appears twice in the output.
            tapInterfacesList.Add(splitLine[0], splitLine[1]);
        };
        process.BeginOutputReadLine();
        // Waits with no timeout, so every output line has been handled before the dictionary is
        // returned.
        process.WaitForExit();
        return tapInterfacesList;
    }

    private TapCtlRunResult RunTapCtl(string args, string path)
    {
        if (!IsSignatureValid(path))
        {
            return new TapCtlRunResult()
            {
                ErrorOutput = "Failed to verify file signature",
                ExitCode = 1, // 1 means general or unspecified error according to documentation
            };
        }

        using var process = new Process();
        process.StartInfo = CreateProcessStartInfo(args, path);
        process.Start();

        // Reads stderr to the end before waiting, so the call blocks until the tool closes stderr,
        // normally at exit.
        var errorOutput = process.StandardError.ReadToEnd();

        // A timeout here is reported as a general error, since ExitCode cannot be read yet.
        if (!process.WaitForExit(ProcessWaitingPeriodInMilliseconds))
        {
            return new TapCtlRunResult()
            {
                ErrorOutput = errorOutput,
                ExitCode = 1, // 1 means general or unspecified error according to documentation
            };
        }

        return new TapCtlRunResult()
        {
            ErrorOutput = errorOutput,
            ExitCode = process.ExitCode,
        };
    }

    private bool IsSignatureValid(string path)
    {
        // The tool may be signed with either the new or the old certificate
        return _fileSigningValidator.IsValid(path, new CertificateInfo(NewCertThumbprint, CertName, CertIssuerOid))
            || _fileSigningValidator.IsValid(path, new CertificateInfo(OldCertThumbprint, CertName, CertIssuerOid));
    }

    private ProcessStartInfo CreateProcessStartInfo(string arguments, string path)
    {
        return new ProcessStartInfo()
        {
            WindowStyle = ProcessWindowStyle.Hidden,
            FileName = path,
            Arguments = arguments,
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
    }
}
