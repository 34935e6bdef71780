namespace ThreatProtectionService.Infrastructure.Interfaces
{
    /// <summary>
    /// Deletes the database under the given data path when it is incompatible with the given
    /// library version.
    /// </summary>
    public interface ILibmanglerDbCompatibilityChecker
    {
        void DeleteIncompatibleDb(string currentLibmanglerVersion, string currentLibManglerDataPath);
    }
}
