/*
 * Packs a list of names by storing, for each name, how many leading characters it shares with the
 * previous name plus the remaining tail, and unpacks that form again. MinifyPrefixNames
 * concatenates the tails into one string and RSV-encodes the prefix lengths and tail lengths as
 * two sequences joined by '|'. DecodeNames splits at the first '|' and rebuilds each name from the
 * one rebuilt before it. PostfixTexts counts common trailing characters for the host-name suffix
 * step.
 */
using BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Extensions;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Validation.Formats;

internal static class StringPrefixExtensions
{
    /// <summary>
    /// Example: names "us12k1" with prefix lengths [0,2,1] and tail lengths [3,1,2] give "us1",
    /// then "us" + "2" = "us2", then "u" + "k1" = "uk1".
    /// </summary>
    public static string[] DecodeNames(this string namesJoined, string rleLengths, RsvIntReader rsvIntReader)
    {
        if (string.IsNullOrEmpty(namesJoined))
        {
            return Array.Empty<string>();
        }

        var rsvLengthsSpan = rleLengths.AsSpan();
        var orderIndex = rsvLengthsSpan.IndexOf('|');

        var decodedPrefixSpan = rsvLengthsSpan[..orderIndex];
        var namesLengthsRsv = rsvLengthsSpan[(orderIndex + 1)..];

        var similarLengths = RsvDecode.DecodeRsvInts(decodedPrefixSpan, rsvIntReader);
        var namesLengths = RsvDecode.DecodeRsvInts(namesLengthsRsv, rsvIntReader);
        var totalNames = namesLengths.Length;
        var resultNames = new string[totalNames];

        // The first name always has prefix length 0, so its tail is the whole name.
        var firstName = namesJoined[..namesLengths[0]];
        resultNames[0] = firstName;
        var totalLength = 0;
        totalLength += namesLengths[0];
        var sb = new System.Text.StringBuilder();

        for (var i = 1; i < totalNames; i++)
        {
            sb.Clear();
            // The prefix is cut from the previously rebuilt name, matching the encoder, which
            // compares each name with the one before it.
            var prefix = firstName.AsSpan()[..similarLengths[i]];
            sb.Append(prefix);

            var curNameLength = namesLengths[i];
            sb.Append(namesJoined.AsSpan(totalLength, curNameLength));

            var currentName = sb.ToString();
            resultNames[i] = currentName;
            firstName = currentName;
            totalLength += curNameLength;
        }

        return resultNames;
    }

    public static (string Names, string LengthNames) MinifyPrefixNames(this IList<string> namesToBePrefixed)
    {
        if (namesToBePrefixed.Count == 0)
        {
            // An empty list yields an empty name string and a lone separator; DecodeNames returns
            // an empty array for that before it reads the lengths.
            return ("", "|");
        }

        var nameMiddlesMinified = new List<string>(namesToBePrefixed.Count);
        var prevNameValue = namesToBePrefixed[0];
        nameMiddlesMinified.Add(prevNameValue);

        var minifiedLengths = new List<int>(namesToBePrefixed.Count);
        minifiedLengths.Add(0);

        for (var i = 1; i < namesToBePrefixed.Count; i++)
        {
            var curName = namesToBePrefixed[i];
            var prefix = PrefixTexts(prevNameValue, curName);
            minifiedLengths.Add(prefix);

            var prefixedHost = curName[prefix..];
            nameMiddlesMinified.Add(prefixedHost);
            prevNameValue = curName;
        }

        var minifiedNames = nameMiddlesMinified.ToArray();
        var names = string.Concat(minifiedNames);
        var lengths = minifiedNames
            .SelectToArray(x => x.Length);
        // The prefix-length sequence comes first and the tail-length sequence second, the order
        // DecodeNames reads them in.
        var encodedLengths = RsvEncode.EncodeRsv(minifiedLengths) + "|" + RsvEncode.EncodeRsv(lengths);
        return (names, encodedLengths);
    }

    /// <summary>
    /// Counts matching characters from the end, stopping at the first mismatch or at the shorter
    /// length; "a.x.com" and "b.x.com" give 6.
    /// </summary>
    public static int PostfixTexts(ReadOnlySpan<char> text1, ReadOnlySpan<char> text2)
    {
        var shortLength = Math.Min(text1.Length, text2.Length);

        var lIndex = text1.Length - 1;
        var rIndex = text2.Length - 1;
        for (var i = 0; i < shortLength; i++)
        {
            if (text1[lIndex] != text2[rIndex])
            {
                return i;
            }

            lIndex -= 1;
            rIndex -= 1;
        }

        return shortLength;
    }

    private static int PrefixTexts(ReadOnlySpan<char> text1, ReadOnlySpan<char> text2)
    {
        var shortLength = Math.Min(text1.Length, text2.Length);
        for (var i = 0; i < shortLength; i++)
        {
            if (text1[i] != text2[i])
            {
                return i;
            }
        }

        return shortLength;
    }
}
