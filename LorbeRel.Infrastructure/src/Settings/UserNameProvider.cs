using System.Security.Cryptography;
using System.Text;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>A short hash of the current user's name, so per-user files in a shared folder don't name the user.</summary>
public static class UserNameProvider
{
    public static string UserNameHash { get; } =
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.UserName)))[..16].ToLowerInvariant();
}
