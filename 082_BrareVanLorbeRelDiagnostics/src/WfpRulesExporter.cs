    /*
     * Dumps the Windows Filtering Platform state by running netsh wfp show state into the given
     * file, then rewrites that file with user names masked. Export runs the process on the thread
     * pool and sanitizes only after netsh has exited, so the file is complete before it is read.
     */
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    namespace BrareVan.LorbeRel.Diagnostics;

    public static class WfpRulesExporter
    {
        private const string UserFileNamePattern = @"(?<=\w+\\users\\)[^\\]+(?=\\.+)";
        private const string UserHostNamePattern = @"(?<=<username>)[^\\]+\\[^\\]+(?=</username>)";
        private const string SensitiveDataReplacement = "****";

        public static async Task Export(string outputPath)
        {
            var systemPath = Environment.GetFolderPath(Environment.SpecialFolder.System);

            await Task.Run(() =>
            {
                var process = new Process
                {
                    StartInfo =
                    {
                        WindowStyle = ProcessWindowStyle.Hidden,
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        FileName = $"{systemPath}/netsh.exe",
                        Arguments = $"wfp show state file=\"{outputPath}\""
                    }
                };

                process.Start();
                process.WaitForExit();

                SanitizeLog(outputPath);
            });
        }

        private static void SanitizeLog(string filename)
        {
            var content = File.ReadAllText(filename);
            // Both patterns are joined into one alternation and matched case-insensitively, so
            // "Users" in a path is caught too.
            var sanitizedContent = Regex.Replace(
                content,
                string.Join("|", UserFileNamePattern, UserHostNamePattern),
                SensitiveDataReplacement,
                RegexOptions.IgnoreCase);

            File.WriteAllText(filename, sanitizedContent);
        }
    }
