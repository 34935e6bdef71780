using System.Security.Cryptography;
using System.Text;

namespace LorbeRel.Infrastructure.DeviceKeys.Storage;

/// <summary>Machine-scope DPAPI for the files the service keeps; off Windows (no DPAPI) the text is only Base64-coded.</summary>
public static class StringEncryptionHelpers
{
    public static string Encrypt(string text)
    {
        var bytes = Encoding.UTF8.GetBytes(text);
        if (OperatingSystem.IsWindows())
            bytes = ProtectedData.Protect(bytes, null, DataProtectionScope.LocalMachine);
        return Convert.ToBase64String(bytes);
    }

    public static string Decrypt(string text)
    {
        var bytes = Convert.FromBase64String(text);
        if (OperatingSystem.IsWindows())
            bytes = ProtectedData.Unprotect(bytes, null, DataProtectionScope.LocalMachine);
        return Encoding.UTF8.GetString(bytes);
    }
}
