namespace BrareVan.LorbeRel.NetworkConfiguration.Results;

public enum ErrorCode
{
    /// <summary>
    /// None is the value that callers compare against to detect success.
    /// </summary>
    None,

    CommandLine,

    TelioMethodCall,

    DllLoad,

    MagicDns,

    TelioConnect,

    WmiCall,

    RegistryFallback,

    DnsSetupError,

    IpSetupError
}
