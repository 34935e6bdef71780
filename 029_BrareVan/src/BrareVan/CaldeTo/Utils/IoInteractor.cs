/*
 * Forwards the file existence check and path joining straight to System.IO File and Path.
 */
namespace BrareVan.CaldeTo.Utils;

using System.IO;
using Interfaces;

public class IoInteractor : IIOInteractor
{
    public bool FileExists(string path) => File.Exists(path);
    public string Combine(string path1, string path2) => Path.Combine(path1, path2);
}
