namespace LorbeRel.Core.Interfaces.ErrorHandling;

/// <summary>
/// Facts about the current connection, added to crash reports.
/// </summary>
public interface IConnectionContextProvider
{
    void Set(string key, object value);

    IReadOnlyDictionary<string, object> GetContext();
}
