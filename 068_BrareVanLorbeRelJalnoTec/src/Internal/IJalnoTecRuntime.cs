using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BrareVan.LorbeRel.JalnoTec.Tests")]
namespace BrareVan.LorbeRel.JalnoTec.Internal
{
    /// <summary>
    /// Runtime bootstrap seam for the native library.
    /// </summary>
    internal interface IJalnoTecRuntime
    {
        /// <summary>
        /// Returns false rather than throwing when the native library cannot be initialised, so
        /// callers can fall back.
        /// </summary>
        bool TryEnsureInitialized();
    }
}
