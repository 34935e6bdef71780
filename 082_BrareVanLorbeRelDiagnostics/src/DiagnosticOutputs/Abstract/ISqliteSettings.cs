/*
 * Reads every Setting from, or writes one Setting to, the settings database at the given file
 * path.
 */
using BrareVan.LorbeRel.Diagnostics.Common;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract
{
    public interface ISqliteSettings
    {
        Setting[] GetKeys(string filePath);

        void WriteSetting(string filePath, Setting setting);
    }
}
