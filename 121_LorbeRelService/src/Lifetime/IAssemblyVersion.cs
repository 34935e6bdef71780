namespace LorbeRel.Service.Lifetime;

/// <summary>
/// Returns the version as a string.
/// </summary>
internal interface IAssemblyVersion
{
    /// <summary>
    /// Returns the version of the LorbeRel Service Assembly
    /// </summary>
    string EntryAssemblyVersion();
}
