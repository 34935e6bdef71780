/*
 * Lists the subfolders or files of a folder as string sequences, with overloads that add a search
 * pattern.
 */
namespace BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

public interface IDirectoryEnumerator
{
    IEnumerable<string> GetFolders(string folder);

    IEnumerable<string> GetFolders(string folder, string searchPattern);

    IEnumerable<string> GetFiles(string folder);

    IEnumerable<string> GetFiles(string folder, string searchPattern);
}
