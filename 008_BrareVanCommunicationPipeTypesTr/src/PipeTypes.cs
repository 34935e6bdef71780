using System;
using System.Security.Principal;

namespace BrareVan.Communication.PipeTypes.Trust;

public interface IProcessTrust
{
    /// <summary>
    /// Verify that a pipe client is a process signed by your organization.
    /// </summary>
    /// <param name="foreignProcessId">
    /// The process ID of the connected client.
    /// </param>
    /// <param name="foreignOwnerGroup">
    /// The security ID of the owner group of the connected client. This parameter
    /// can be <see langword="null"/> if owner group verification is not needed.
    /// </param>
    bool IsTrusted(int foreignProcessId, SecurityIdentifier foreignOwnerGroup);
}

/// <summary>
/// Thrown when trust information cannot be read from the specified client process.
/// </summary>
public sealed class PipeTrustException : Exception
{
    // Using a string instead of an enum, so Data is a more uniform data container.
    public string Reason => Data["Reason"]?.ToString()
        ?? "unknown";

    /// <summary>
    /// Passes a null inner exception through to the three-argument constructor, so Data is filled
    /// in one place only.
    /// </summary>
    public PipeTrustException(string message, string reason)
        : this(message, reason, null!)
    {
    }

    public PipeTrustException(string message, string reason, Exception innerException)
        : base(message, innerException)
    {
        // Data entries let log consumers filter on feature and reason without parsing the message
        // text.
        Data["Feature"] = "infrastructure-communication";
        // Reason reads this entry back; if it is null, Reason reports "unknown".
        Data["Reason"] = reason;
    }
}

public interface IProcessInfo
{
    ProcessLogInfo GetLogInfo(int foreignProcessId);
    string GetTrustInfo();
}

/// <summary>
/// Identifies a process in log output only, for example "Pid: 42, File: 'app.exe'".
/// </summary>
public record ProcessLogInfo(int Id, string FileName)
{
    public override string ToString() => $"Pid: {Id}, File: '{FileName}'";
}
