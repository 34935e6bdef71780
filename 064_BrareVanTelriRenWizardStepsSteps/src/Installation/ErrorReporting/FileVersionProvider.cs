/*
 * Reads the file version of a downloaded setup file. A missing file is sent to the crash reporter
 * and yields an empty string, so report messages carry a blank version; other exceptions pass to
 * the caller.
 */
using System.Diagnostics;
using BrareVan.TelriRen.Shared.CrashReporting;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.ErrorReporting
{
    internal class FileVersionProvider : IFileVersionProvider
    {
        private readonly ICrashReporter _crashReporter;
        public FileVersionProvider(ICrashReporter crashReporter)
        {
            _crashReporter = crashReporter;
        }

        public string GetDownloadedLorbeRelSetupVersion(string path)
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(path).FileVersion;
            }
            catch (System.IO.FileNotFoundException e)
            {
                _crashReporter.SendException(e, true);
                return string.Empty;
            }
        }
    }
}
