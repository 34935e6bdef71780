namespace LorbeRel.Core.Errors;

/// <summary>
/// Base of the errors that the LorbeRel client raises itself; the message is meant for the user or the report.
/// </summary>
public class LorbeRelCoreException : Exception
{
    public LorbeRelCoreException()
    {
    }

    public LorbeRelCoreException(string message) : base(message)
    {
    }

    public LorbeRelCoreException(string message, Exception? innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Copies report values into <see cref="Exception.Data"/> so that crash reports carry them.
    /// </summary>
    protected void AddData(IEnumerable<KeyValuePair<string, object>>? values)
    {
        foreach (var (key, value) in values ?? [])
        {
            Data[key] = value;
        }
    }
}

public class LorbeRelApiException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

public enum LorbeRelAPITokenExceptionType
{
    Unauthorized,
    AccessTokenExpired,
    RenewTokenExpired,
    RenewTokenNotExists
}

public class LorbeRelAPITokenException(LorbeRelAPITokenExceptionType type, string? message = null, Exception? innerException = null)
    : LorbeRelApiException(message ?? $"API token error: {type}", innerException)
{
    public LorbeRelAPITokenExceptionType Type { get; } = type;
}

public class UserPaymentsException(string message, Exception? innerException = null) : LorbeRelApiException(message, innerException);

public class UserOrderException(string message, Exception? innerException = null) : LorbeRelApiException(message, innerException);

public class CredentialManagerException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

public class LeakGuardException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

public class LeakGuardAndSplitException(string message, Exception? innerException = null) : LeakGuardException(message, innerException);

public class KillSwitchException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

public class LocalNetworkBlockException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

public class SelsaLorException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

public class TelioStartException(string message) : LorbeRelCoreException(message);

public class MeshnetPrivateKeyNullMonitoringException(string message) : LorbeRelCoreException(message);

public class NotificationActionNotHandledException() : LorbeRelCoreException("Notification action is not handled.");

public class ConnectionContextCreationException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

public class DedicatedServerConnectRelatedInfoException(string message, Exception? innerException = null) : LorbeRelCoreException(message, innerException);

public class VpnConnectionCredentialsNotProvidedException(string message) : LorbeRelCoreException(message);

public class VpnConnectionTimeoutException : LorbeRelCoreException
{
    public VpnConnectionTimeoutException(string message, IEnumerable<KeyValuePair<string, object>>? additionalInfo = null) : base(message)
    {
        AddData(additionalInfo);
    }
}

public class VpnConnectionFailedException : LorbeRelCoreException
{
    public VpnConnectionFailedException(string message, string? vpnType, IEnumerable<KeyValuePair<string, object>>? additionalInfo = null) : base(message)
    {
        VpnType = vpnType;
        AddData(additionalInfo);
        Data[nameof(VpnType)] = vpnType;
    }

    public string? VpnType { get; }
}

/// <summary>
/// Report copy of a firewall error from the firewall layer, with its dump of parameters.
/// </summary>
public class WindowsFirewallException : LorbeRelCoreException
{
    public WindowsFirewallException(string message, Exception? innerException, IDictionary<string, object>? additionalContent = null)
        : base(message, innerException)
    {
        AdditionalContent = additionalContent ?? new Dictionary<string, object>();
        AddData(AdditionalContent);
    }

    public IDictionary<string, object> AdditionalContent { get; }
}

public class WFPException(string message, Exception? innerException, IDictionary<string, object>? additionalContent = null)
    : WindowsFirewallException(message, innerException, additionalContent);

public class LorbeRelFirewallBlockingRulesMonitoringException : LorbeRelCoreException
{
    public LorbeRelFirewallBlockingRulesMonitoringException(string message, uint removedCount, bool isStillBlocked, string[] errors)
        : base(message)
    {
        RemovedCount = removedCount;
        IsStillBlocked = isStillBlocked;
        Errors = errors;
        Data[nameof(RemovedCount)] = removedCount;
        Data[nameof(IsStillBlocked)] = isStillBlocked;
        Data[nameof(Errors)] = string.Join("; ", errors);
    }

    public uint RemovedCount { get; }

    public bool IsStillBlocked { get; }

    public string[] Errors { get; }
}
