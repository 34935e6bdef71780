/*
 * Describes the contents of the configured folders as Markdown, and the enumerateSubFolders flag
 * chooses the mode. When it is set, the injected printer prints each folder's full tree
 * concurrently, and each tree is sanitized and put in its own code block. Otherwise each folder
 * gets a heading and a bullet list of its direct subfolders and its files with their versions.
 * Either way Output returns a single string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.Internal;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;

public class InstalledAppFiles(IFileTreePrettyPrinter prettyPrinter, FolderToScan[] foldersPaths, bool enumerateSubFolders) : IDiagnostics
{
    private readonly IFileTreePrettyPrinter _prettyPrinter = prettyPrinter;

    private readonly FolderToScan[] _foldersPaths = foldersPaths;

    private readonly bool _enumerateSubFolders = enumerateSubFolders;

    public async Task<IEnumerable<string>> Output() =>
        _enumerateSubFolders ? [await ListFileTrees()] : [ListTopLevelContents()];

    private async Task<string> ListFileTrees()
    {
        StringBuilder fileTrees = new();

        // Task.WhenAll returns results in the order of _foldersPaths, so the code blocks follow
        // the configured folder order even though printing runs concurrently.
        var results = await Task.WhenAll(_foldersPaths.Select(ListFileTree));
        var sanitized = results.Select(Sanitizer.SanitizeLines);

        foreach (string[] lines in sanitized) {
            fileTrees.AppendParagraph(string.Join(Environment.NewLine, lines).ToMarkdownCodeBlock());
        }

        return fileTrees.ToString();
    }

    private Task<string[]> ListFileTree(FolderToScan folder)
    {
        // An empty FilterTypes list means the printer gets no predicate. Otherwise a file is kept
        // only when CanInclude accepts its extension.
        if (folder.FilterTypes is not [])
        {
            return _prettyPrinter.Print(folder.Path, fileName => folder.CanInclude(Path.GetExtension(fileName)));
        }

        return _prettyPrinter.Print(folder.Path);
    }

    private string ListTopLevelContents()
    {
        var builder = new StringBuilder();

        foreach (var folder in _foldersPaths)
        {
            var root = new DirectoryInfo(folder.Path);
            builder.AppendParagraph($"### {root.Name}");

            // A folder that does not exist still gets its heading, but no list follows it.
            if (root.Exists)
            {
                builder.AppendParagraph(EnumerateFolders(root).Concat(EnumerateFiles(root, folder)).ToMarkdownBulletList());
            }
        }

        return builder.ToString();
    }

    private static IEnumerable<string> EnumerateFiles(DirectoryInfo directoryInfo, FolderToScan folder) =>
        directoryInfo.EnumerateFiles().Where(file => folder.CanInclude(file.Extension)).Select(file =>
            $"{file.Name}, {FileVersionInfo.GetVersionInfo(file.FullName).FileVersion.ToKeyValueLine("Version")}");

    private static IEnumerable<string> EnumerateFolders(DirectoryInfo directoryInfo) =>
        directoryInfo.EnumerateDirectories().Select(directory => $"{directory.Name}/");
}
