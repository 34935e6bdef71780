/*
 * Finds the user's Downloads folder through the Windows shell, falling back to a Downloads folder
 * under the user profile, and opens Explorer with a file selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace DraviRel.DalroFen.Client.Utilities;

public static class KnownFolders
{
    private const string Downloads = "Downloads";

    private static readonly Dictionary<KnownFolder, Guid> Guids = new Dictionary<KnownFolder, Guid>
    {
        [KnownFolder.Contacts] = new Guid("56784854-C6CB-462B-8169-88E350ACB882"),
        [KnownFolder.Downloads] = new Guid("374DE290-123F-4565-9164-39C4925E467B"),
        [KnownFolder.Favorites] = new Guid("1777F761-68AD-4D8A-87BD-30B759FA33DD"),
        [KnownFolder.Links] = new Guid("BFB9D5E0-C6A9-404C-B2B2-AE6DB6AF4968"),
        [KnownFolder.SavedGames] = new Guid("4C5C32FF-BB9D-43B0-B5B4-2D72E54EAAA4"),
        [KnownFolder.SavedSearches] = new Guid("7D1D3A04-DEBB-4115-95CF-2F29DA2920DA"),
    };

    /// <summary>
    /// With PreserveSig set to false, a failing result comes back as an exception rather than a
    /// return code.
    /// </summary>
    [DllImport("shell32", CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
    private static extern string SHGetKnownFolderPath(
        [MarshalAs(UnmanagedType.LPStruct)] Guid rfid,
        uint dwFlags,
        nint hToken = 0);

    private static string GetPath(KnownFolder knownFolder)
    {
        // Any failure, including a missing dictionary key or an unavailable shell32, yields null,
        // so DownloadsFolder can use its fallback path.
        try
        {
            return SHGetKnownFolderPath(Guids[knownFolder], 0);
        }
        catch
        {
            return null;
        }
    }

    public static string DownloadsFolder => GetPath(KnownFolder.Downloads) ?? Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
        Downloads);

    public static void ExploreToLocation(string filePath)
    {
        filePath = Path.GetFullPath(filePath);
        // The /select switch makes Explorer open the containing folder with the file highlighted.
        // The path is quoted so spaces survive.
        Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
    }
}
