using System.Globalization;
using System.Windows.Data;
using RalsaFen.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters;

internal class FullFileNameToIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        ToIconType24(value.ToStringOrEmpty().ToExtensionSafe());

    /// <summary>
    /// Public and static so an extension can be mapped without a binding. Every case carries the
    /// leading dot, so "pdf" alone falls to SystemFile24.
    /// </summary>
    public static IconTypes ToIconType24(string extension)
    {
        // Lower-casing first makes ".PDF" and ".Jpg" match their lower-case cases. Office formats
        // and .txt share SystemDocumentFile24, and anything unlisted, including an empty string,
        // gets SystemFile24.
        return extension.ToLowerInvariant() switch
        {
            ".zip" or
            ".7z" or
            ".iso" or
            ".tar" or
            ".gz" or
            ".tgz" or
            ".dmg" or
            ".rar" or
            ".cab" or
            ".bz2" or
            ".lzma" => IconTypes.SystemArchive24,

            ".doc" or
            ".docx" or
            ".xls" or
            ".xlsx" or
            ".ppt" or
            ".pptx" or
            ".odt" or
            ".ods" or
            ".odp" or
            ".odg" or
            ".pdf" or
            ".mdb" or
            ".txt" => IconTypes.SystemDocumentFile24,

            ".bmp" or
            ".gif" or
            ".jpg" or
            ".jpeg" or
            ".png" or
            ".tiff" or
            ".eps" or
            ".psd" or
            ".ai" or
            ".raw" or
            ".svg" or
            ".pdn" or
            ".xcf" => IconTypes.SystemImage24,

            ".avi" or
            ".wmv" or
            ".mpg" or
            ".mp4" or
            ".mov" or
            ".mkv" or
            ".flv" or
            ".h264" or
            ".h265" or
            ".rm" => IconTypes.SystemMovie24,

            ".mp3" or
            ".m4a" or
            ".wav" or
            ".wma" or
            ".aac" or
            ".ogg" or
            ".flac" => IconTypes.SystemMusic24,

            ".exe" or
            ".dll" or
            ".jar" or
            ".bat" or
            ".cmd" or
            ".run" or
            ".ps1" or
            ".apk" => IconTypes.SystemProgramFile24,

            _ => IconTypes.SystemFile24,
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotImplementedException();
}
