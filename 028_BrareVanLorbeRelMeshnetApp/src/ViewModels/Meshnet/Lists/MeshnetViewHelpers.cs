using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists;

/// <summary>
/// Splits a magic DNS name ("john-alpine.melranex") at its ".melranex" marker into the user part
/// and the marker with what follows, so views can style the two parts apart.
/// </summary>
internal static class MeshnetViewHelpers
{
    private const string MagicDnsMarker = ".melranex";

    public static void SplitMagicDnsToEmailAndMelranexName(string magicDns, out string email, out string melranexName)
    {
        var index = magicDns.IndexOf(MagicDnsMarker, System.StringComparison.Ordinal);
        email = index < 0 ? magicDns : magicDns[..index];
        melranexName = index < 0 ? string.Empty : magicDns[index..];
    }

    /// <summary>A device without a magic DNS name is shown by the peer address.</summary>
    public static void SplitMagicDnsToEmailAndMelranexNameFromDevice(MeshnetDevice? device, string peer, out string email, out string melranexName)
        => SplitMagicDnsToEmailAndMelranexName(string.IsNullOrEmpty(device?.MagicDns) ? peer : device.MagicDns, out email, out melranexName);

    public static string Coalesce(string? value, string fallback) => string.IsNullOrWhiteSpace(value) ? fallback : value;
}
