/*
 * Holds one full file path string, which is empty by default.
 */
namespace BrareVan.DalroFen.Core.DalroFenEvents;

public class FilePath
{
    public string FullFilePath { get; set; } = "";
}
