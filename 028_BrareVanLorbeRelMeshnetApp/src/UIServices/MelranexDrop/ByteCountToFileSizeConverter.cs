using System;
using System.Globalization;
using System.Windows.Data;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.MelranexDrop;

/// <summary>How a byte count is scaled: by 1000 (KB, MB, ...) or by 1024 (binary units).</summary>
internal enum SizeType
{
    KB,
    Binary
}

/// <summary>
/// Shows a byte count as a size ("1.5 MB"): scaled by 1000 for <see cref="SizeType.KB"/> and by
/// 1024 for <see cref="SizeType.Binary"/>, with up to two decimals.
/// </summary>
internal class ByteCountToFileSizeConverter : IValueConverter
{
    private static readonly string[] Units = ["B", "KB", "MB", "GB", "TB", "PB"];

    public static string FormatFileSize(long bytes, SizeType sizeType)
    {
        double step = sizeType == SizeType.Binary ? 1024 : 1000;
        double size = bytes;
        var unit = 0;
        while (Math.Abs(size) >= step && unit < Units.Length - 1)
        {
            size /= step;
            unit++;
        }

        return $"{size.ToString("0.##", CultureInfo.CurrentCulture)} {Units[unit]}";
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        FormatFileSize(System.Convert.ToInt64(value ?? 0L, culture), SizeType.Binary);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
