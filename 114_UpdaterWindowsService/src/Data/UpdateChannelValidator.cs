/*
 * Accepts a channel name only if the whole string is "default", "channel-beta" or "channel-"
 * followed by one or two digits, and null or empty input returns false before the regex runs.
 */
using System.Text.RegularExpressions;

namespace UpdaterWindowsService.Data
{
    internal static class UpdateChannelValidator
    {
        /// <summary>
        /// \A and \z anchor the whole string, so "channel-7\n" and "channel-100" both fail.
        /// </summary>
        private const string AllowedChannelPattern = @"\A(default|channel-(beta|[0-9]{1,2}))\z";

        private static readonly Regex AllowedChannelRegex = new Regex(
            AllowedChannelPattern,
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public static bool IsValid(string channel)
        {
            if (string.IsNullOrEmpty(channel))
            {
                return false;
            }

            return AllowedChannelRegex.IsMatch(channel);
        }
    }
}
