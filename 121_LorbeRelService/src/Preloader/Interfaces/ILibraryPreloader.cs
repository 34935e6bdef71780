/*
 * Contract for preloading libraries from given directories, returning a bool result.
 */
namespace LorbeRel.Service.Preloader.Interfaces;

public interface ILibraryPreloader
{
    bool PreloadLibraries(string[] sourceDirectories);
}
