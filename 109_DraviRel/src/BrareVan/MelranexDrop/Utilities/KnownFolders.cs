/*
 * Finds and holds the folder that downloads go to. The folder comes from the Windows shell
 * known-folder call, or from the user profile's Downloads subfolder if that call fails.
 * SetDownloadFolder stores either a caller-supplied path or that default. ExploreToLocation opens
 * Explorer with a given file selected.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

#nullable enable
namespace BrareVan.MelranexDrop.Utilities
{
    public static class KnownFolders
    {
        private const string Downloads = "Downloads";
        private static readonly Guid _downloadsLocationGuid = new Guid("374DE290-123F-4565-9164-39C4925E467B");
        /// <summary>
        /// Null until SetDownloadFolder is called.
        /// </summary>
        public static string DownloadsFolder { get; set; } = null!;

        /// <summary>
        /// With PreserveSig set to false, a failing HRESULT surfaces as an exception, which
        /// GetPathFromGuid turns into null.
        /// </summary>
        [DllImport("shell32", CharSet = CharSet.Unicode, EntryPoint = "SHGetKnownFolderPath", ExactSpelling = true, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        private static extern string SHGetKnownFolderPath(
            [MarshalAs(UnmanagedType.LPStruct)]Guid rfid,
            uint dwFlags,
            IntPtr hToken = 0);

        /// <summary>
        /// The shell is queried again on each read; this value is independent of DownloadsFolder.
        /// </summary>
        public static string DefaultDownloadsFolder => GetWindowsDownloadsFolderPath();

        private static string? GetPathFromGuid()
        {
            try
            {
                return SHGetKnownFolderPath(_downloadsLocationGuid, 0);
            }
            catch
            {
                return null;
            }
        }

        public static void ExploreToLocation(string filePath)
        {
            filePath = Path.GetFullPath(filePath);
            // Quotes are stripped because the path is wrapped in quotes for Explorer's "/select,"
            // argument, which opens the parent folder with the file highlighted.
            filePath = filePath.Replace("\"", string.Empty);
            Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
        }

        public static void SetDownloadFolder(string? path)
        {
            if (string.IsNullOrEmpty(path))
            {
                DownloadsFolder = GetWindowsDownloadsFolderPath();
                return;
            }

            DownloadsFolder = path!;
        }

        private static string GetWindowsDownloadsFolderPath()
            => GetPathFromGuid()
               ?? Path.Combine(
                   Environment.GetFolderPath(Environment.SpecialFolder.UserProfile),
                   Downloads);
    }
}
