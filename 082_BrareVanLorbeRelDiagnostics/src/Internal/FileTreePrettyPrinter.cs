using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

/// <summary>
/// Prints a folder tree, two spaces per level, folders ending in a slash before their contents and
/// files with their size; a missing root prints as "(not found)".
/// </summary>
public class FileTreePrettyPrinter : IFileTreePrettyPrinter
{
    public Task<string[]> Print(string rootPath) => Print(rootPath, _ => true);

    public Task<string[]> Print(string rootPath, Predicate<string> fileFilter) => Task.Run(() =>
    {
        var root = new DirectoryInfo(rootPath);
        if (!root.Exists)
        {
            return [$"{rootPath} (not found)"];
        }

        var lines = new List<string> { root.FullName + Path.DirectorySeparatorChar };
        PrintFolder(root, 1, fileFilter, lines);
        return lines.ToArray();
    });

    private static void PrintFolder(DirectoryInfo folder, int depth, Predicate<string> fileFilter, List<string> lines)
    {
        var indent = new string(' ', depth * 2);
        foreach (var subFolder in folder.EnumerateDirectories().OrderBy(d => d.Name))
        {
            lines.Add($"{indent}{subFolder.Name}{Path.DirectorySeparatorChar}");
            PrintFolder(subFolder, depth + 1, fileFilter, lines);
        }

        lines.AddRange(folder.EnumerateFiles().Where(f => fileFilter(f.Name)).OrderBy(f => f.Name)
            .Select(f => $"{indent}{f.Name} ({f.Length.ToReadableFileSize()})"));
    }
}
