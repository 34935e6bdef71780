namespace BrareVan.LorbeRel.Audit.Os;

/// <summary>
/// Exposes BIOS properties that are read during auditing.
/// </summary>
public interface IBIOSInfo
{
    /// <summary>
    /// String which describes target BIOS current language.
    /// </summary>
    string CurrentLanguage { get; }
}
