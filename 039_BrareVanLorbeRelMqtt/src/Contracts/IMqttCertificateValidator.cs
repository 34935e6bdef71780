/*
 * Decides whether a broker's TLS certificate chain is accepted for a host.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Mqtt.Contracts;

public interface IMqttCertificateValidator
{
    bool IsValid(X509Chain chain, SslPolicyErrors sslPolicyErrors, string host);
}
