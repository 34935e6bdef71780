/*
 * NotNullWhen(true) lets callers use version without a null check only after a true result;
 * GetFileVersion returns a Version directly.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

public interface IFileVersionRetriever
{
    bool TryGetFileVersion(string path, [NotNullWhen(true)] out Version? version);

    Version GetFileVersion(string path);
}
