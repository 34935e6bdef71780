namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

public static class PipeResultExtensions
{
    /// <summary>Reads a guarded pipe result: true with the value when the call succeeded.</summary>
    public static bool IsOk<T>(this (bool Success, T Value) result, out T value)
    {
        value = result.Value;
        return result.Success;
    }
}
