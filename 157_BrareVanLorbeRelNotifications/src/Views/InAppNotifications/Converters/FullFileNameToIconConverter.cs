/*
 * Maps a bound file name to a large file-type icon. The value is turned into a string, its
 * extension is taken, and that extension is matched against fixed category lists; anything not
 * listed gets the unknown icon.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BrareVan.UI.Aurora.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Notifications.Views.InAppNotifications.Converters;

public class FullFileNameToIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return ToIconTypeLg(value.ToStringOrEmpty().ToExtensionSafe());
    }

    public static IconTypes ToIconTypeLg(string extension)
    {
        // Matching ignores case and needs the leading dot, so ".PNG" gives ImagesLg while "png" or
        // an empty string falls through to UnknownLg.
        return extension.ToLowerInvariant() switch
        {
            ".zip" or ".7z" or ".iso" or ".tar" or ".gz" or ".tgz" or
            ".dmg" or ".rar" or ".cab" or ".bz2" or ".lzma" => IconTypes.ArchiveLg,
            ".doc" or ".docx" or ".xls" or ".xlsx" or ".ppt" or ".pptx" or
            ".odt" or ".ods" or ".odp" or ".odg" or ".pdf" or ".mdb" or ".txt" => IconTypes.DocumentsLg,
            ".bmp" or ".gif" or ".jpg" or ".jpeg" or ".png" or ".tiff" or
            ".eps" or ".psd" or ".ai" or ".raw" or ".svg" or ".pdn" or ".xcf" => IconTypes.ImagesLg,
            ".avi" or ".wmv" or ".mpg" or ".mp4" or ".mov" or ".mkv" or
            ".flv" or ".h264" or ".h265" or ".rm" => IconTypes.MoviesLg,
            ".mp3" or ".m4a" or ".wav" or ".wma" or ".aac" or ".ogg" or ".flac" => IconTypes.MusicLg,
            ".exe" or ".dll" or ".jar" or ".bat" or ".cmd" or ".run" or
            ".ps1" or ".apk" => IconTypes.ProgramLg,
            _ => IconTypes.UnknownLg
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
