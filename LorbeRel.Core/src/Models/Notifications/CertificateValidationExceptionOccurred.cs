using System.Security.Cryptography.X509Certificates;

namespace LorbeRel.Core.Models.Notifications;

public record CertificateValidationExceptionOccurred(X509Chain Chain, Exception Exception);
