namespace LorbeRel.Core.Interfaces.ErrorHandling;

/// <summary>
/// The last interactions with the process, added to crash reports.
/// </summary>
public interface IRecentInteractionsProvider
{
    void Add(string interaction);

    IReadOnlyList<string> GetRecentInteractions();
}
