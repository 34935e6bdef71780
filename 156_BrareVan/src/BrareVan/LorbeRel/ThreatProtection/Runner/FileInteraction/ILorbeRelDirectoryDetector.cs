/*
 * Declares a single check of a path, implemented by LorbeRelDirectoryDetector.
 */
namespace BrareVan.LorbeRel.ThreatProtection.Runner.FileInteraction;

public interface ILorbeRelDirectoryDetector
{
    bool IsMelranexDirectory(string path);
}
