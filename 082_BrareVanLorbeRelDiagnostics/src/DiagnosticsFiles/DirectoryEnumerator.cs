    /*
     * Wraps Directory.EnumerateFiles so that a missing folder yields an empty sequence instead of
     * the DirectoryNotFoundException the framework would throw. Both overloads list only the top
     * folder, and the second also filters by a search pattern.
     */
    namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles
    {
        using System.Collections.Generic;
        using System.IO;

        internal static class DirectoryEnumerator
        {
            public static IEnumerable<string> GetFiles(string folder)
            {
                if (!Directory.Exists(folder))
                {
                    return [];
                }

                return Directory.EnumerateFiles(folder);
            }

            public static IEnumerable<string> GetFiles(string folder, string searchPattern)
            {
                if (!Directory.Exists(folder))
                {
                    return [];
                }

                return Directory.EnumerateFiles(folder, searchPattern);
            }
        }
    }
