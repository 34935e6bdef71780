/*
 * Pairs a signature-check outcome with the signer certificate hash, which is null when the file is
 * unsigned.
 */
namespace BrareVan.Communication.Pipes.Common;

internal record ProcessTrust(ProcessTrustResult Result, byte[] CertHash);
