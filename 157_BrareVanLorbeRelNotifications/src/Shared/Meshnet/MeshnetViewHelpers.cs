namespace LorbeRel.Application.ViewModels.Meshnet.Lists;

public static class MeshnetViewHelpers
{
    /// <summary>
    /// Splits a mesh DNS name at ".melranex": the part before it (the owner) and the rest.
    /// </summary>
    public static void SplitMagicDnsToEmailAndMelranexName(string name, out string prefix, out string suffix)
    {
        var index = name.IndexOf(".melranex", StringComparison.Ordinal);
        prefix = index < 0 ? name : name[..index];
        suffix = index < 0 ? string.Empty : name[index..];
    }
}
