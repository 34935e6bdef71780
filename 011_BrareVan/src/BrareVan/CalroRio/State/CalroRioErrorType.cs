namespace BrareVan.CalroRio.State;

public enum CalroRioErrorType
{
    None,
    Unknown,
    ConnectTimeout,
    CredentialsInvalid,
    CertificateFailed,
    AdapterUpdateFailed,
    DnsApiFailed,
    SystemError,
}
