/*
 * Pairs an X509 certificate with shown, trusted and embedded flags and renders them as a
 * multi-line text report.
 */
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Certificates;

public class CertInfoGeneral
{
    public CertInfoGeneral(bool isShown, bool isTrusted, X509Certificate2 certificate)
    {
        Certificate = certificate;
        IsShown = isShown;
        IsTrusted = isTrusted;
    }

    public X509Certificate2 Certificate { get; }
    public bool IsShown { get; set; }
    public bool IsTrusted { get; set; }
    
    /// <summary>
    /// Not set by the constructor, so it is false unless given in an object initializer.
    /// </summary>
    public bool IsEmbedded { get; init; }

    /// <summary>
    /// Uses CRLF line breaks and leaves IsEmbedded out.
    /// </summary>
    public override string ToString() => $"Certificate information for {Certificate.Subject}:\r\nThumbprint      : {Certificate.Thumbprint},\r\nSerial Number   : {Certificate.SerialNumber},\r\nIssuer          : {Certificate.Issuer},\r\nExpiration Date : {Certificate.NotAfter:yyyy-MM-dd},\r\nIsShown         : {IsShown},\r\nIsTrusted       : {IsTrusted}";
}
