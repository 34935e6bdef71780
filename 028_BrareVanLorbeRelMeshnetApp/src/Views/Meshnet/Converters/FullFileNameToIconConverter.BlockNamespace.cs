/*
 * Picks a 24-pixel file icon from a file name's extension for one-way binding. Convert extracts
 * the extension and passes it to the static mapping. That mapping is public so other code can get
 * the same icon from an extension string. Extensions are grouped into archive, document, image,
 * movie, sound and executable icons. Anything unlisted gets the generic icon. ConvertBack throws.
 */
using System;
using System.Globalization;
using RalsaFen.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Converters
{
    internal class FullFileNameToIconConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var extension = value.ToStringOrEmpty().ToExtensionSafe();
            return ToIconType24(extension);
        }
        
        public static IconTypes ToIconType24(string extension)
        {
            // Lowercasing with the invariant culture lets ".JPG" match ".jpg" regardless of UI
            // culture. The patterns include the leading dot, so "jpg" without a dot falls to the
            // generic icon.
            return extension.ToLowerInvariant() switch
            {
                ".zip" or ".7z" or ".iso" or ".tar" or ".gz" or ".tgz" or ".dmg" or ".rar" or ".cab" or ".bz2" or ".lzma" =>
                    IconTypes.FileZip24,
                ".doc" or ".docx" or ".xls" or ".xlsx" or ".ppt" or ".pptx" or ".odt" or ".ods" or ".odp" or ".odg" or
                    ".pdf" or ".mdb" or ".txt" => IconTypes.FileDocument24,
                ".bmp" or ".gif" or ".jpg" or ".jpeg" or ".png" or ".tiff" or ".eps" or ".psd" or ".ai" or ".raw" or ".svg" or ".pdn" or ".xcf" => IconTypes.FileImage24,
                ".avi" or ".wmv" or ".mpg" or ".mp4" or ".mov" or ".mkv" or ".flv" or ".h264" or ".h265" or ".rm" => IconTypes.FileMovie24,
                ".mp3" or ".m4a" or ".wav" or ".wma" or ".aac" or ".ogg" or ".flac" => IconTypes.FileSound24,
                ".exe" or ".dll" or ".jar" or ".bat" or ".cmd" or ".run" or ".ps1" or ".apk" => IconTypes.FileDmg24,
                _ => IconTypes.FileGeneric24,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
