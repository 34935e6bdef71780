using System;
using System.Collections.Generic;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrareVan.MelranexDrop.MelranexDropWrap;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;

internal static class SendErrorExtensions
{
    /// <summary>Files among the paths: a file counts once, a folder by the files under it.</summary>
    public static int GetFileCount(string[] paths) =>
        paths.Sum(path => File.Exists(path) ? 1 : Directory.Exists(path) ? Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Count() : 0);

    /// <summary>Within the file-transfer limits: at most so many files, folders at most so deep.</summary>
    public static bool IsValidCountAndDepth(this string[] paths)
    {
        var limits = new MelranexDropConfig();
        return GetFileCount(paths) <= limits.TransferFileLimit
               && paths.Where(Directory.Exists).All(root => Directory
                   .EnumerateDirectories(root, "*", SearchOption.AllDirectories)
                   .All(dir => Path.GetRelativePath(root, dir).Split(Path.DirectorySeparatorChar).Length < limits.DirDepthLimit));
    }

    /// <summary>The paths that can be sent; each one that cannot is reported and left out.</summary>
    public static IEnumerable<string> WhereIsValid(this IEnumerable<string> paths, Action<SendError> onError)
    {
        foreach (var path in paths)
        {
            var error = Validate(path);
            if (error == SendError.None)
            {
                yield return path;
            }
            else
            {
                onError(error);
            }
        }
    }

    public static SendError Validate(string path) => path switch
    {
        _ when File.Exists(path) => new FileInfo(path).LinkTarget is null ? SendError.None : SendError.FileIsSymlink,
        _ when Directory.Exists(path) => new DirectoryInfo(path).LinkTarget is not null ? SendError.FolderIsSymlink
            : GetFileCount([path]) == 0 ? SendError.FolderIsEmpty : SendError.None,
        _ => SendError.PathNotFound
    };

    public static string ToErrorMessage(this SendError error) => error switch
    {
        SendError.FolderIsEmpty => "The folder is empty and is not sent",
        SendError.FolderIsSymlink => "The folder is a symbolic link and is not sent",
        SendError.FileIsSymlink => "The file is a symbolic link and is not sent",
        SendError.PathNotFound => "The path was not found",
        _ => string.Empty
    };
}
