namespace BrareVan.LorbeRel.Diagnostics.Internal.CommandLineDiagnostics;

/// <summary>
/// One planned tool run: the executable, its arguments one by one and what the check is for.
/// </summary>
internal sealed record CommandDescription(string Command, string[] Arguments, string Description);
