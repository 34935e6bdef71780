/*
 * Turns a byte count into a short size text with one decimal, stepping in powers of 1000 and
 * formatting with the invariant culture.
 */
using System.Globalization;

namespace BrareVan.MelranexDrop.Core
{
    public static class StaticConverter
    {
        private const long NumThousand = 1000L;
        private const long NumMillion = 1000000L;

        private static readonly string[] _suffixes = { "kB", "MB", "GB", "TB", "PB" };

        public static string MapBytesSizeToString(long size)
        {
            string doShorten(long volume, out long remainder)
            {
                remainder = volume / 100;
                return (remainder / 10.0).ToString(CultureInfo.InvariantCulture);
            }

            if (size < NumThousand)
            {
                return $"{size}B";
            }

            string suffix = _suffixes[0];
            // Divides by 1000 while at least a million remains, stopping at PB. So 2,500,000
            // becomes 2500 with MB, and doShorten gives 25 / 10.0 = "2.5MB". A value of 1999 stays
            // kB: 1999 / 100 = 19, giving "1.9kB", which truncates rather than rounds.
            for (int i = 0; size >= NumMillion && i < _suffixes.Length - 1; i++)
            {
                size /= NumThousand;
                suffix = _suffixes[i + 1];
            }

            return doShorten(size, out _) + suffix;
        }
    }
}
