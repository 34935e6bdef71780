using System.Text.RegularExpressions;

namespace BrareVan.LorbeRel.Diagnostics
{
    public static partial class Regexes
    {
        // Matches "C:\Users\username\..." so that the username portion can be masked.
        // [A-Za-z]:\\+Users\\+: matches a drive letter followed by :, then one or more backslashes, "Users",
        // then one or more backslashes. [^\\]+ matches the username characters up until the next backslash.
        // (\\+) as the final group captures the backslashes that follow the
        // username. This is to ensure that the backslashes themselves are not included in the mask replacement.
        // Example: "C:\Users\team-city\" matches with group 1 = "C:\Users\" and group 2 = "\".
        [GeneratedRegex(@"([A-Za-z]:\\+Users\\+)[^\\]+(\\+)", RegexOptions.IgnoreCase)]
        public static partial Regex UserProfilePathRegex();

        // Matches the "User Name" item of a system information XML report, capturing the host and user parts
        // of the "host\user" value.
        [GeneratedRegex(@"<Item><!\[CDATA\[User Name\]\]></Item>\s*<Value><!\[CDATA\[(?<host>[^\]\\\r\n]+)\\(?<user>[^\]\\\r\n]+)\]\]></Value>",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline)]
        public static partial Regex UserNameXmlRegex();
    }
}
