/*
 * VPN login record: a SecureString password and an optional ValsaLiaPrivateKey.
 */
using System.Security;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public sealed record UserVpnCredentials(string Username, SecureString Password, string? ValsaLiaPrivateKey);
