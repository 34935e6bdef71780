/*
 * Defines the default data protection scope shared by both secure-data types.
 */
namespace BrareVan.SecureData.Internal;

using System.Security.Cryptography;

internal static class Consts
{
    public const DataProtectionScope DefaultDataProtectionScope = DataProtectionScope.CurrentUser;
}
