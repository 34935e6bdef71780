/*
 * Turns named collection entries into indexed ones. It swaps a fixed prefix, then replaces the
 * item name between that prefix and the last colon with a numeric index. Indices start at 0 and
 * are handed out once per distinct name, remembered in _nameReplacementIndices. One instance must
 * therefore be reused for all keys of a collection.
 */
using System.Collections.Generic;
using System.Text;

namespace LorbeRel.Service.Settings.Migration;

internal class NameToIndexReplacer
{
    private readonly string _prefix;
    private readonly string _replacementPrefix;
    private int _lastIndex;
    private readonly Dictionary<string, int> _nameReplacementIndices;

    public NameToIndexReplacer(string prefix, string replacementPrefix)
    {
        _prefix = prefix;
        _replacementPrefix = replacementPrefix;
        _lastIndex = -1;
        _nameReplacementIndices = new Dictionary<string, int>();
    }

    public string GetNextFor(string keyToReplace)
    {
        var sb = new StringBuilder(keyToReplace);
        int lastColonIndex = -1;

        for (int i = _prefix.Length; i < sb.Length; ++i)
        {
            if (sb[i] == ':')
            {
                if (i < sb.Length)
                {
                    sb[i + 1] = char.ToUpperInvariant(sb[i + 1]);
                }

                lastColonIndex = i;
            }
        }

        // Example: with prefix killSwitchApps:app and replacement KillSwitch:Apps, the key
        // killSwitchApps:appChrome:path gives the name "Chrome:". On first sight that name gets
        // index 0, and the result is KillSwitch:Apps:0:Path.
        var keyNameToReplace = sb.ToString(_prefix.Length, (lastColonIndex - _prefix.Length) + 1);
        if (_nameReplacementIndices.TryGetValue(keyNameToReplace, out var index) == false)
        {
            index = ++_lastIndex;
            _nameReplacementIndices[keyNameToReplace] = index;
        }

        return sb.Replace(_prefix, _replacementPrefix).Replace(keyNameToReplace, $":{index}:").ToString();
    }
}
