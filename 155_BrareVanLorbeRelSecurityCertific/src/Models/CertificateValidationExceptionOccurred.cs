using System;
using System.Security.Cryptography.X509Certificates;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Models;

public record CertificateValidationExceptionOccurred(X509Chain Chain, Exception Exception) : IBaseEvent;
