/*
 * Abstraction over a file existence check and joining two path segments.
 */
namespace BrareVan.CaldeTo.Utils.Interfaces;

public interface IIOInteractor
{
    bool FileExists(string path);
    string Combine(string path1, string path2);
}
